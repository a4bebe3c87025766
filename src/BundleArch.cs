/*
 * Packs files into one archive and unpacks them. Both directions use the same layout: an int32
 * entry count, then for each entry a BinaryWriter length-prefixed name, an int32 byte length and
 * the raw bytes. AddFile collects files and totals their lengths. Save writes them in the order
 * they were added, using only the file name without directories. CheckPack walks the headers of a
 * stream to confirm every declared length fits. ExtractFromStream writes each entry under a target
 * folder with a lowercased name, and it skips any name whose full path would fall outside that
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BundleArch
{
    /// <summary>
    /// Running total of added file lengths, each cast to int. Save does not write it.
    /// </summary>
    public int size;
    private List<FileInfo> _files;
    public string filename;

    public BundleArch( string name )
    {
        this._files = new List<FileInfo>();
        this.filename = string.Empty;
        this.filename = name;
    }

    public void AddFile( string filename )
    {
        FileInfo fileInfo = new FileInfo(filename);
        this._files.Add(fileInfo);
        // Only the length is read here. Save opens and reads the file's content later.
        this.size += (int)fileInfo.Length;
    }

    public void AddFile( FileInfo fi )
    {
        this._files.Add(fi);
        this.size += (int)fi.Length;
    }

    public static void ExtractFromStream( Stream fs, string path )
    {
        BinaryReader binaryReader = new BinaryReader(fs);
        int num = binaryReader.ReadInt32();
        for (int index = 0; index < num; ++index)
        {
            string str = binaryReader.ReadString();
            int count = binaryReader.ReadInt32();
            string nameWithoutTarget =  World.GetNameWithoutTarget(str);
            string outputPath = path + "/" + nameWithoutTarget.ToLower();
            // An entry that resolves outside path, such as one containing "../", is skipped, but
            // its bytes are still consumed so the reader stays aligned with the next header.
            if (!BundleArch.IsInsideFolder(path, outputPath))
            {
                if (World.UseDebugLog)
                    Debug.LogError("ERROR : invalid entry name " + str);
                binaryReader.ReadBytes(count);
                continue;
            }
            FileStream output = null;
            try
            {
                output = new FileStream(outputPath, FileMode.Create);
            }
            catch (Exception ex)
            {
                if (World.UseDebugLog)
                    Debug.LogError("ERROR : " + ex.Message);
                // On failure the error is logged and reported, and output stays null.
                ErrorReporter.SentFormattedMSG("ERROR : " + ex.Message, ex.StackTrace);
            }
            BinaryWriter binaryWriter = new BinaryWriter((Stream)output);
            byte[] source =  binaryReader.ReadBytes(count);
            binaryWriter.Write(source);
            binaryWriter.Flush();
            binaryWriter.Close();
            output.Close();
            output.Dispose();
        }
        binaryReader.Close();
    }

    private static bool IsInsideFolder( string basePath, string filePath )
    {
        try
        {
            string baseFull = Path.GetFullPath(basePath + "/");
            // A trailing separator is enforced so a base of "data" cannot match a sibling such as
            // "data2/x".
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string fileFull = Path.GetFullPath(filePath);
            // The path must be strictly longer than the base, so the folder itself is rejected.
            // Any path error also yields false.
            return fileFull.Length > baseFull.Length && fileFull.StartsWith(baseFull, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool CheckPack( Stream fs )
    {
        using (BinaryReader binaryReader = new BinaryReader(fs))
        {
            // A stream under 4 bytes cannot hold the entry count.
            if (binaryReader.BaseStream.Length < 4L)
                return false;
            int num = binaryReader.ReadInt32();
            for (int index = 0; index < num; ++index)
            {
                string str = binaryReader.ReadString();
                
                int count = binaryReader.ReadInt32();
                // Each declared length must fit in the bytes remaining. The reader then seeks past
                // the content without reading it.
                if (count > binaryReader.BaseStream.Length - binaryReader.BaseStream.Position)
                    return false;
                binaryReader.BaseStream.Position += count;
            }
            // Disposing the BinaryReader also closes fs, so the stream cannot be reused after this
            // check.
            binaryReader.Close();
        }
        return true;
    }

    public void Save()
    {
        using (FileStream fileStream = new FileStream(this.filename, FileMode.Create))
        {
            using (BinaryWriter binaryWriter = new BinaryWriter((Stream)fileStream))
            {
                binaryWriter.Write(this._files.Count);
                for (int index = 0; index < this._files.Count; ++index)
                {
                    binaryWriter.Write(this._files[index].Name);
                    // The length is written as int and the whole file is then read into memory,
                    // which limits each file to int range.
                    binaryWriter.Write((int)this._files[index].Length);
                    FileStream fileStream1 = this._files[index].Open(FileMode.Open);
                    BinaryReader binaryReader = new BinaryReader((Stream)fileStream1);
                    byte[] buffer = binaryReader.ReadBytes((int)fileStream1.Length);
                    binaryWriter.Write(buffer);
                    binaryReader.Close();
                    fileStream1.Close();
                }
                binaryWriter.Flush();
            }
        }
    }
}
