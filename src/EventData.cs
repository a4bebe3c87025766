/*
 * Carries a GUI element event's index, text, name and a value that defaults to an empty string.
 */
using UnityEngine;

public class EventData:System.EventArgs
{
    public int elementIndex;
    public string elementText;
    public string elementName;
    public object value = string.Empty;

    /// <summary>
    /// The parameter named text fills elementName; elementText comes from the second argument.
    /// </summary>
    public EventData(int elementIndex, string elementText, string text)
    {
        elementName = text;
        this.elementIndex = elementIndex;
        this.elementText = elementText;
    }
    public EventData(int elementIndex, string elementText, string text, object value)
    {
        elementName = text;
        this.elementIndex = elementIndex;
        this.elementText = elementText;
        this.value = value;
    }
    public override string ToString()
    {
        // Doubled braces yield literal braces around the output.
        return string.Format("{{idx ={0} text = {1} name={2} value = {3}}}", elementIndex, elementText, elementName, value);
    }

}
