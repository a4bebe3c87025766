namespace bugreport
{
	/// <summary>
	/// Makes the request code "cw" that each packet sends: the MD5 of the full url followed by
	/// the request index, so every request carries a code of its own.
	/// </summary>
	class Bug
	{
		internal string MakeCode(string url, int index)
		{
			return World.ComputeMd5Hash(url + index);
		}
	}
}
