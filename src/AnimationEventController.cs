/*
 * Turns sprite-animation events from a battle into feedback on screen. A "stop" event fires
 * EndBattleEvent once. A "hit" event tweens a health bar down and floats a damage number, plus a
 * label for some action types. The bar and side are chosen by comparing the event's clip with
 * battleLog.HeroClip. Each floating label is a new GameObject under the current screen, and the
 * tween that carries it destroys it when finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimationClickEvent
{ 
    public Vector2 _mousePosition;
}

public class AnimationEventController : MonoBehaviour 
{
    public List<BattleLogElement> Log;
    public BattleLog battleLog;
    public GUIJalrizo.AnimationsGUI hero;
    public GUIJalrizo.AnimationsGUI opponent;
    public GUIJalrizo.ElementBase.ClickEventDelegate EndBattleEvent;

	public UIProgressBarColored barHero;
	public UIProgressBarColored barOpponent;
	
    public bool HeroAttack = true;
    
	/// <summary>
	/// Events are ignored until a battleLog is assigned.
	/// </summary>
	private void Animation2DEvent(SpriteAnimationEvent _event)
    {
        if (battleLog == null)
            return;
        if (_event != null && _event.stringParameter.ToLower() == "stop")
        {
            if(EndBattleEvent!=null)
            {
                EndBattleEvent(null,null);
                // Cleared after firing, so later "stop" events do not end the battle again.
                EndBattleEvent = null;
            }
            return;
        }
        if (_event.stringParameter.ToLower() == "hit")
        {

            // Events from the hero's clip lower barHero and float the number on the left; all
            // other clips use the opponent side.
            if (_event.animationState._clip == battleLog.HeroClip)
            {
                ChangeBarValue(barHero, _event.intParameter);
                // Zero shows as "0" and other values get a minus sign; e.g. 15 becomes "-15".
                GenerateDmg(false, (_event.intParameter == 0?string.Empty:"-")+_event.intParameter.ToString());

				if(_event.action!=EActionType.unknow)
					GenerateAction(_event.action);
                
            }
            else
            {
				ChangeBarValue(barOpponent, _event.intParameter);
                GenerateDmg(true, (_event.intParameter == 0 ? string.Empty : "-") + _event.intParameter.ToString());
             	
				if(_event.action!=EActionType.unknow)
					GenerateAction(_event.action);

            }
        }
    }

	/// <summary>
	/// Eases the bar from its current value down by delta over 1.5 s; e.g. 100 with delta 15 ends
	/// at 85.
	/// </summary>
	void ChangeBarValue(UIProgressBarColored prBar, int delta)
	{
		TweenValueInt tvi = TweenValueInt.Begin(prBar.gameObject,1.5f,prBar.Value, prBar.Value-delta);
		tvi.method = UITweener.Method.EaseIn;
        tvi.target = prBar.transform;
	}

    void GenerateAction(EActionType action)
    {
        // Only these four actions get a label; any other action shows nothing.
        if (action == EActionType.critical_attack ||
            action == EActionType.double_hit ||
            action == EActionType.dodge ||
            action == EActionType.block)
        {
            GameObject go = new GameObject("action");
            go.transform.parent = World.GetCurrentScreenBase().GetScreenGameObject().transform;
            go.transform.localScale = Vector3.one;

            Vector3 v1 = new Vector3(0,180, -2);
            Vector3 v2 = new Vector3(0,190, -2);

            // The label starts transparent and small at (0,180), rises to (0,190) over 1 s, turns
            // red and grows from scale 20 to 50.
            go.transform.localPosition = v1;
            UILabel ul = NGUITools.AddWidget<UILabel>(go);
            // The font is taken from the label under barHero, so both label kinds match the bars.
            ul.font = barHero.GetComponentInChildren<UILabel>().font;
            ul.color = new Color(1,1,1,0);
            switch (action)
            { 
                case EActionType.critical_attack: ul.text = Locale.GetText(1079); break;
                case EActionType.double_hit: ul.text = Locale.GetText(1080); break;
                case EActionType.dodge: ul.text = Locale.GetText(1100); break;
                case EActionType.block: ul.text = Locale.GetText(1101); break; 
            }
            
            ul.transform.localScale = new Vector3(20, 20, 20);

            TweenPosition tp = TweenPosition.Begin(go, 1, v2);
            tp.method = UITweener.Method.EaseOut;
            tp.eventReceiver = gameObject;
            tp.callWhenFinished = "OnEndAction";

            TweenColor.Begin(ul.gameObject, 0.5f, Color.red);
            TweenScale.Begin(ul.gameObject, 1f, new Vector3(50,50,50));
        }
    }

	void GenerateDmg(bool hero,string dmgText)
    {

        GameObject go = new GameObject("dmg");
        go.transform.parent = World.GetCurrentScreenBase().GetScreenGameObject().transform;
        go.transform.localScale = Vector3.one;
        
        // The hero flag picks the side: true drifts from (100,50) to (300,270) and false mirrors
        // it to negative x, over 2 s.
        Vector3 v1 = new Vector3(hero?100:-100,50, -2);
        Vector3 v2 = new Vector3(hero?300:-300,270, -2);
        
        go.transform.localPosition = v1;
        UILabel ul = NGUITools.AddWidget<UILabel>(go);
        ul.font = barHero.GetComponentInChildren<UILabel>().font;
        ul.color = new Color(1, 1, 1, 0);
        ul.text = dmgText;
        ul.transform.localScale = new Vector3(20,20,20);
        
        TweenPosition tp = TweenPosition.Begin(go, 2, v2);
        tp.method = UITweener.Method.EaseOut;
        tp.eventReceiver = gameObject;
	    tp.callWhenFinished= "OnEndDmg";
        
        TweenColor.Begin(ul.gameObject, 1f, Color.white);
        TweenScale.Begin(ul.gameObject, 1f, new Vector3(50,50,50));

	}

	/// <summary>
	/// The tween sits on the label's root object, so destroying it removes the whole label.
	/// </summary>
	void OnEndDmg(TweenPosition twp)
	{
	    Destroy(twp.gameObject);	
	}

    void OnEndAction(TweenPosition twp)
    {

        Destroy(twp.gameObject);
    }

    public void StopAll()
    {
        hero.Stop();
        opponent.Stop();
    }
}
