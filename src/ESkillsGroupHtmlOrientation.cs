/// <summary>
/// HTML styles generating for NamesGroup object.
/// </summary>

public enum ESkillsGroupHtmlOrientation {
	/// <summary>
	/// The comment on each entry shows example markup for that layout.
	/// </summary>
	Line,				//	"<table><tr><td>1:</td><td>green  </td></tr><tr><td>22:</td><td>dsdsd </td></tr></table>";
	TableLeft,			//	"<table><tr><td>1:</td><td></td></tr><tr><td></td><td>green  </td></tr><tr><td>22:</td><td></td></tr><tr><td></td><td>dsdsd </td></tr></table>";
	TableRight,			//	"<table><tr><td></td><td>1:</td></tr><tr><td>green :</td></tr><tr><td></td><td>22:</td></tr> <tr><td>dsdsd </td></tr></table>";
	TableTop,			//	"<table><tr><td>1:</td><td></td></tr><tr><td>green :</td></tr><tr><td></td><td>22:</td></tr> <tr><td>dsdsd </td></tr></table>";
	TableBottom,		//	"<table><tr><td></td><td>1:</td></tr><tr><td></td></tr><tr><td>green :</td></tr><tr><td></td><td>22:</td></tr><tr><td></td></tr> <tr><td>dsdsd </td></tr></table>";
}
