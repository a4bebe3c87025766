/*
 * Holds a single skip callback set through Init and invokes it with a null sender and null args
 * when OnSkip runs. Before Init, OnSkip does nothing.
 */
using System;
using UnityEngine;

public class ButtonSkipHandler : MonoBehaviour
{
    private EventHandler onSkip;

    private void OnSkip()
    {
        if (this.onSkip != null)
            this.onSkip(null, null);
    }

    internal void Init(EventHandler eh)
    {
        this.onSkip = eh;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
