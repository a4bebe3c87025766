internal partial class FinishArcherPacket : Packet
{
	internal FinishArcherPacket(int score)
	{
		base.m_form.AddParam("score", score);
		// The score is passed to bem as a string before any CRC is added.
		this.bem(score.ToString());
	}

	protected override void AddCRC(string cw)
	{
		// The crc is the MD5 of bel followed by cw, so bel must be set before AddCRC runs.
		string val = World.ComputeMd5Hash(this.bel + cw);
		base.m_form.AddParam("crc", val);
	}

	internal override string GetAddUrl()
	{
		return "fair/finish_archer/";
	}

	internal override string GetModelName()
	{
		return "archer_result";
	}

	private string bel = string.Empty;

	/// <summary>
	/// Keeps the payload that AddCRC hashes.
	/// </summary>
	private void bem(string data)
	{
		bel = data;
	}
}
