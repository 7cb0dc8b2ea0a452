/*
 * Asks WMI's Win32_Volume for the drive letter and free space of each selected volume. It then
 * formats every result as the letter followed by the free space in whole megabytes, one volume per
 * line. The drive string from the options becomes a sorted set of letters with no duplicates. If
 * no letter is found, the query covers every volume with DriveType 3 that has a drive letter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.IO;

using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.WMI
{
	public class DriveFreeSpaceScanner : AbstractWmiScanner
	{
		private readonly DriveFreeSpaceOptions options;
		
		public DriveFreeSpaceScanner(string address, Login login, DriveFreeSpaceOptions options, ScanCompletedCallback callback, object userObject) 
			: base(address, login, options, callback, userObject)
		{
			this.options = options;			
		}
		
		protected override string Namespace
		{
			get
			{
				return @"root\cimv2";
			}
		}

		protected override string Query
		{
			get
			{
				HashSet<char> drives = new HashSet<char>();
				
				// Only a–z are kept after lowercasing, so "C: d:, c" gives the set {c, d}.
				string driveLetters = options.Drives.ToLowerInvariant();
				for (int i = 0; i < driveLetters.Length; ++i)
				{
					char ch = driveLetters[i];
					if (ch >= 'a' && ch <= 'z')
						drives.Add(ch);
				}
				
				if (drives.Count == 0)
					return "SELECT DriveLetter, FreeSpace FROM Win32_Volume WHERE DriveType=3 and DriveLetter IS NOT NULL";
				
				List<char> dl = new List<char>(drives);
				// Sorting keeps the query text stable: {d, c} becomes "... WHERE DriveLetter='c:'
				// or DriveLetter='d:'".
				dl.Sort();
				
				StringBuilder sb = new StringBuilder();
				foreach (char letter in dl)
				{
					if (sb.Length == 0)
						sb.Append("SELECT DriveLetter, FreeSpace FROM Win32_Volume WHERE ");
					else
						sb.Append(" or ");
					
					sb.Append("DriveLetter='");
					sb.Append(letter);
					sb.Append(":'");
				}
				
				return sb.ToString();
			}
		}

		protected override WmiOperation Operation
		{
			get
			{
				return WmiOperation.Get;
			}
		}

		protected override string GetDetails(List<PropertyData> props)
		{
			StringBuilder sb = new StringBuilder();

			foreach (PropertyData propData in props)
			{
				if (propData.Name == "DriveLetter")
				{
					// A newline separates the volumes, giving lines such as "C: 5120 Mb".
					if (sb.Length > 0) 
						sb.Append('\n');
					sb.Append(propData.Value);
					sb.Append(' ');
				}
				else
				{
					long longRes;
					string stringRes;
					
					if (DecodeValue(propData.Value, out longRes, out stringRes))
					{
						sb.Append(longRes);
						sb.Append(" Mb");
					}
				}
			}

			return sb.ToString();
		}
		
		protected override bool DecodeValue(object propValue, out long longValue, out string stringValue)
		{
			stringValue = null;
			
			try
			{
				longValue = Convert.ToInt64(propValue);
			}
			catch
			{
				longValue = 0;
				// A value that cannot be converted leaves the size out of that volume's line in
				// GetDetails.
				return false;
			}
			
			// Converts bytes to megabytes with rounding: 5368709120 bytes gives 5120.
			longValue = (long)Math.Round(longValue / 1024.0 / 1024.0);
			return true;
		}
		
		protected override bool IsInactiveByValue
		{
			get
			{
				// No free-space value is treated as inactive.
				return false;
			}
		}

		protected override long InactiveMinValue
		{
			get
			{
				return 0;
			}
		}

		protected override long InactiveMaxValue
		{
			get
			{
				return 0;
			}
		}
	}
}
