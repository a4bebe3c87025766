/// <summary>
/// Holds a header plus two parameter strings and two cost strings; ToString joins all five with "
/// || ".
/// </summary>
internal class ReportEntry
{
	public string header;
	public string Param1;
	public string Param2;
	public string Cost1;
	public string Cost2;
	public ReportEntry()
	{
		return;
	}

	public override string ToString()
	{
		return header + " || " + Param1 + " || " + Param2 + " || " + Cost1 + " || " + Cost2;
	}
}
