/*
 * Shows one of two loading panels for an InitSource and copes with Init being called before or
 * after Unity's Start. Awake hides both panels. Init stores the source and applies it only if
 * Start has already run, and Start applies it only if Init has already run. Whichever of the two
 * comes last calls ApplySource.
 */
using UnityEngine;

public class LoaderHandler : MonoBehaviour
{
	[SerializeField] private Transform m_LoadResTrans;
	[SerializeField] private Transform m_LoadGameTrans;
	[SerializeField] public UILabel m_LabelLoadRes;
	[SerializeField] public UILabel m_LabelLoadGame;
	[SerializeField] public UIProgressBarColored m_Progress;
	private InitSource loadSource;
	private bool started;
	private bool sourceSet;

	internal void Init(InitSource load)
	{
		loadSource = load;
		sourceSet = true;
		if ( started ) {
			ApplySource();
		}
	}

	private void ApplySource()
	{
		// The load and web sources show the resource panel, and init shows the game panel. Any
		// other value leaves the panels as they were.
		switch ( loadSource ) {
			case InitSource.load:
			m_LoadResTrans.gameObject.SetActiveRecursively(true);
			m_LoadGameTrans.gameObject.SetActiveRecursively(false);
			break;
			case InitSource.init:
			m_LoadResTrans.gameObject.SetActiveRecursively(false);
			m_LoadGameTrans.gameObject.SetActiveRecursively(true);
			break;
			case InitSource.web:
			m_LoadResTrans.gameObject.SetActiveRecursively(true);
			m_LoadGameTrans.gameObject.SetActiveRecursively(false);
			break;
		}
	}

	private void Awake()
	{
		m_LoadResTrans.gameObject.SetActiveRecursively(false);
		m_LoadGameTrans.gameObject.SetActiveRecursively(false);
		m_LoadResTrans.gameObject.SetActiveRecursively(false);
		m_LoadGameTrans.gameObject.SetActiveRecursively(false);
	}

	private void Start()
	{
		started = true;
		if ( sourceSet ) {
			ApplySource();
		}
	}

	public LoaderHandler()
	{
	}
}
