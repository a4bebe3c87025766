/// <summary>
/// Maps a few stat keys to localized captions; both money keys share one text, and any other key is
/// returned unchanged.
/// </summary>
public class TitleTableManager {
	
	public static string GetTitleContent(string title)
	{
		switch (title)
        {
            case "level":
                return Locale.GetText(624);
            case "money1":
                return Locale.GetText(610);
            case "money2":
                return Locale.GetText(610);
            case "potion_slots":
                return Locale.GetText(863);
            case "item_slots":
                return Locale.GetText(864);
        }

        return title;
	}
}
