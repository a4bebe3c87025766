/// <summary>
/// A language the server offers: its name as shown and its place in the settings list.
/// </summary>
class ServerLocale
{
	internal string locale = string.Empty;

	internal int positionInList;
}
