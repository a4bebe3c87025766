using UnityEngine;
#region TutorialSupport data
/// <summary>
/// Serializable, so Unity saves the public fields with the tutorial data, and saved values replace
/// these defaults when loaded.
/// </summary>
[System.Serializable]
class ElementTutorial
{
    /// <summary>
    /// Editor-facing name of the step; GetText uses the locale ids, not this.
    /// </summary>
    public string Description = string.Empty;
    public Rect m_WndPosPrcnt = new Rect();//позиция окна в %-х от ширины и высоты окна и лвой верхнией точке
    public EScreenID m_ScreenID;
    public EBuildings m_building;
    public EArrowTutorialType m_ArrowToObject;
    /// <summary>
    /// -1 means no location is set.
    /// </summary>
    public int m_Targetlocation = -1;//в каком городе будет происходить действие дейставия
    public int m_LocaleID;//ид локали текста обучения
    public int m_LocaleAddID;//ид локали дополнительный к основному тексту
    public TutorialTrigger m_UserAction;  //type of action user
    public EScreenID	m_ScreenIDTutor;//навигация ид меню
    public int zOrder =0;// order in navigation structure

    public bool m_RevertImage = false;// Обратить изображение по горизонтали от 0 до 5
	public string m_TextureName ="ib_elder";// картинка советника
	public string m_GUIArrowTarget =string.Empty;//название объекта для подсветки ARROW
    public string m_GUIArrowTarget_1 = string.Empty;///название объекта для подсветки ARROW
    public HideElement[] m_HidenElementNames;//names elements that need to hide
    public string[] m_NotDisableElementNames;//Names element that not hight light
    public BringFrontElement[] m_BringToFrontElementNames;//bring to front elements

    public int CurrentPanel = 0;
    public bool SwipeLR = false;//если вкладка может быть повернута в любую сторону, то делает сдвиг на страницу не активную

    public string GUITargetElementName = string.Empty;
    public bool UseSwipeObject = false;
    public string SwipeParentName = string.Empty;
    public MovedItem m_MovedItem;//элемент предмета для перемещения
    public bool WaitScreen = false;///задержка для начала
    public bool SentProgress = true;/// показывать ли следующую кнопочку для скидывания дальше по шагам
    /// <summary>
    /// -1 means no dialog for this step.
    /// </summary>
    public int m_DlgID = -1;/// показ диалогов вывод диалога
    /// <summary>
    /// -1 means no explicit next step.
    /// </summary>
    public int NextStep = -1;/// show next step
    public bool m_CloseTutor = false;/// закрыть все обучение или не закрывать в случае закрытия диалога одного типа
    public string m_ClosePrefName = string.Empty;/// после данного шага сделать установку префами для останова обучения(пример после харчевни предложить поселенцев)
    public string WaitEvent = string.Empty;
    public string CallFuncInit = string.Empty;/// func in parents class
    public string CallFuncClose = string.Empty;
    /// <summary>
    /// Runs after the field initialisers, so its values win, and a default changed above must be
    /// changed here too. Fields it leaves out keep their initialiser value.
    /// </summary>
    public ElementTutorial()
    {
        m_WndPosPrcnt = new Rect();
        m_Targetlocation = -1;
        m_TextureName = "ib_elder";
        m_GUIArrowTarget = m_GUIArrowTarget_1 = string.Empty;
        GUITargetElementName = string.Empty;
        SentProgress = true;
        m_DlgID = -1;
        m_ClosePrefName = string.Empty;
        WaitEvent = string.Empty;
        CallFuncInit = CallFuncClose = string.Empty;	
		SwipeParentName = string.Empty;
		NextStep = -1;
    }

    /// <summary>
    /// For moveitemtoequip steps the placeholder &amp;item is replaced by the item title wrapped in
    /// NGUI colour tags; m_MovedItem must then point at a valid category and slot.
    /// </summary>
    public string GetText()
    {
        var s = Locale.GetText(m_LocaleID);
        // Only moveitemtoequip steps read m_MovedItem, so for any other trigger it may be left
        // unset.
        if (m_UserAction == TutorialTrigger.moveitemtoequip)
        {
            Item itm = Merchant.itemsByCategory[m_MovedItem.m_Filtr][m_MovedItem.slot_index];
            // An empty slot leaves the &item placeholder in the text as it is.
            if (itm != null)
            {
                // Replace swaps every &item. [0000ff] makes the title blue in NGUI, and [-]
                // restores the previous colour.
                s = s.Replace("&item", "[0000ff]" + itm.TitleText + "[-]");
            }
        }
        return s;
    }
}
#endregion
