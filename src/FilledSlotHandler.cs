/*
 * Splits one amount between two filled sprites, the top showing it and the bottom the rest.
 */
using UnityEngine;

public class FilledSlotHandler : MonoBehaviour
{
    [SerializeField]
    private UIFilledSprite m_TopSprite;
    [SerializeField]
    private UIFilledSprite m_ButtomSprite;
    [SerializeField]
    private float m_Amount = 0.5f;

    internal float GetAmount()
    {
        return m_Amount;
    }

    internal void SetAmount(float value)
    {
        // Clamped to 0..1; e.g. 0.3 fills the top 0.3 and the bottom 0.7.
        m_Amount = Mathf.Clamp(value, 0, 1);
        m_TopSprite.fillAmount = m_Amount;
        m_ButtomSprite.fillAmount = 1f - m_Amount;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
