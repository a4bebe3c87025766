/*
 * Writes a byte array into the cache directory under the file name taken from the given URL or
 * path. The bytes are kept in a memory stream, which SaveToFile writes once and then disposes and
 * nulls. After that, or with null bytes, SaveToFile returns without writing. A failed write is
 * reported and an error dialog with an Exit button is shown.
 */
using System;
using System.Collections;
using System.IO;


internal class FileSaver
{
	MemoryStream m_Stream;
	internal string lastError;

	internal FileSaver(byte[] arr)
	{
		lastError = string.Empty;
		if (arr != null)
		{
			m_Stream = new MemoryStream(arr);
		}

		return;
	}

	internal void SaveToFile(string file_url, FileMode mode)
	{
		if (m_Stream == null)
		{
			return;
		}

		// Only the last path segment is kept, so a/b/c.png is saved as c.png.
		string _fileName = Path.GetFileName(file_url);
		try
		{
			using (FileStream file = new FileStream(ResourcesProc.GetCachedDirectory() + "/" + _fileName, mode))
			{
				file.Write(m_Stream.ToArray(), 0, (int)m_Stream.Length);
				file.Flush();
				file.Close();
			}
		}
		catch (Exception e)
		{
			ErrorReporter.SentFormattedMSG("ERROR: save file: " + e.Message, e.StackTrace);
			WrapWndParams param = new WrapWndParams();
			param.Message = World.GetErrorTitle();
			param.sound = EDialogSound.ui_message;
			param.IconName = "ib_notice";
			param.Caption = World.GetDiskSpaceMessage(World.PendingBonusCount * 2);
			ArrayList li1 = new ArrayList();
			li1.Add(EButton.Exit);
			param.Buttons = li1;
			Dlg.ShowDialogWindowNGUI(param);
		}
		finally
		{
			m_Stream.Dispose();
			m_Stream = null;
		}

		return;
	}
}
