/// <summary>
/// The hero a Facebook account sync screen shows: id, name, race, gender and body.
/// </summary>
internal class FacebookUserData
{
	internal string id;
	internal string name;
	internal ERace race;
	internal EGender gender;
	internal int body;
}
