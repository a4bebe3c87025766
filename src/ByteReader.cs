/*
 * Reads UTF-8 text from a byte buffer, keeping a cursor in mOffset. ReadLine returns one line per
 * call and null once the buffer is exhausted. ReadDictionary repeats ReadLine to build key=value
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ByteReader
{
    private byte[] mBuffer;
    private int mOffset;

    public ByteReader( byte[] bytes )
    {
        this.mBuffer = bytes;
    }

    public ByteReader( TextAsset asset )
    {
        this.mBuffer = asset.bytes;
    }

    public bool canRead
    {
        get
        {
            if (this.mBuffer != null)
                return this.mOffset < this.mBuffer.Length;
            return false;
        }
    }

    private static string ReadLine( byte[] buffer, int start, int count )
    {
        return Encoding.UTF8.GetString( buffer, start, count );
    }

    public string ReadLine()
    {
        int length = this.mBuffer.Length;
        // All bytes below 32 are skipped before a line starts, so CR/LF pairs, blank lines and
        // leading tabs are dropped.
        while (this.mOffset < length && (int)this.mBuffer[this.mOffset] < 32)
            ++this.mOffset;
        int mOffset = this.mOffset;
        if (mOffset < length)
        {
            while (mOffset < length)
            {
                int num = (int)this.mBuffer[mOffset++];
                if (num == 10 || num == 13)
                {
                    // The count excludes the terminating newline. For example, "ab\n" at offset 0
                    // advances the cursor to 3 and reads 3 − 0 − 1 = 2 bytes, giving "ab".
                    string line =  ByteReader.ReadLine(this.mBuffer, this.mOffset, mOffset - this.mOffset - 1);
                    this.mOffset = mOffset;
                    return line;
                }
            }
            // A last line without a newline is returned whole.
            string rest = ByteReader.ReadLine(this.mBuffer, this.mOffset, length - this.mOffset);
            this.mOffset = length;
            return rest;
        }
        this.mOffset = length;
        return null;
    }

    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        char[] separator = new char[1] { '=' };
        while (this.canRead)
        {
            string str = this.ReadLine();
            if (str == null)
                break;
            // Splitting happens only at the first '=', so "a=b=c" gives key "a" and value "b=c".
            // Lines such as "k=" or "=x" leave a single part and are skipped, and with a repeated
            // key the last value wins.
            string[] strArray = str.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);
            if (strArray.Length == 2)
            {
                string key = strArray[0].Trim();
                string str1 = strArray[1].Trim();
                dictionary[key] = str1;
            }
        }
        return dictionary;
    }
}
