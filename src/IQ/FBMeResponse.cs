/*
 * Profile fields of the current user; id is an unsigned 64-bit number here, unlike the string ids
 * elsewhere.
 */
using IQ;
using System;

namespace IQ
{
	public class FBMeResponse : FBData
	{
		public UInt64 id;
		public string email;
		public string first_name;
		public string gender;
		public string last_name;
		public string link;
		public string locale;
		public string name;
		public int timezone;
		public string updated_time;
		public bool verified;

		public FBMeResponse() {}
	}
}
