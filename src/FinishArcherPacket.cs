internal partial class FinishArcherPacket : Packet
{
	internal FinishArcherPacket(int score)
	{
		base.m_form.AddParam("score", score);
		// The score is passed to SetData as a string before any CRC is added.
		this.SetData(score.ToString());
	}

	protected override void AddCRC(string cw)
	{
		// The crc is the MD5 of m_data followed by cw, so m_data must be set before AddCRC runs.
		string val = World.ComputeMd5Hash(this.m_data + cw);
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

	private string m_data = string.Empty;

	/// <summary>
	/// Keeps the payload that AddCRC hashes.
	/// </summary>
	private void SetData(string data)
	{
		m_data = data;
	}
}
