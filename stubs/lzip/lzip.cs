// Stand-in for the lzip native zip plug-in: lists and reads zip entries with System.IO.Compression.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

public class lzip
{
	/// <summary>Names of the file entries of the archive last read by getFileInfo.</summary>
	public static List<string> ninfo = new List<string>();

	/// <summary>
	/// Fills ninfo with the archive's file entries (folders left out) and returns their total
	/// uncompressed size, or -1 when the archive cannot be read. The plug-in's info folder and
	/// memory-archive arguments are not needed here.
	/// </summary>
	public static long getFileInfo(string zipArchive, string path, byte[] FileBuffer)
	{
		ninfo.Clear();
		try
		{
			long total = 0;
			using (ZipArchive zip = Open(zipArchive, FileBuffer))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					if (entry.FullName.EndsWith("/"))
						continue;
					ninfo.Add(entry.FullName);
					total += entry.Length;
				}
			}
			return total;
		}
		catch (IOException)
		{
			return -1;
		}
		catch (InvalidDataException)
		{
			return -1;
		}
	}

	/// <summary>
	/// Reads the entry into buffer, resized to the entry's size. False when the archive or the
	/// entry cannot be read.
	/// </summary>
	public static bool entry2Buffer(string zipArchive, string entry, ref byte[] buffer, byte[] FileBuffer)
	{
		try
		{
			using (ZipArchive zip = Open(zipArchive, FileBuffer))
			{
				ZipArchiveEntry e = zip.GetEntry(entry);
				if (e == null)
					return false;
				byte[] data = new byte[e.Length];
				using (Stream s = e.Open())
					s.ReadExactly(data);
				buffer = data;
				return true;
			}
		}
		catch (IOException)
		{
			return false;
		}
		catch (InvalidDataException)
		{
			return false;
		}
	}

	/// <summary>The archive from the file, or from FileBuffer when one is given.</summary>
	static ZipArchive Open(string zipArchive, byte[] fileBuffer)
	{
		Stream stream = fileBuffer != null ? new MemoryStream(fileBuffer) : File.OpenRead(zipArchive);
		return new ZipArchive(stream, ZipArchiveMode.Read);
	}
}
