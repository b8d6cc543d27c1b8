/*
 * Supplies a fixed list of five made-up opponents with score records and texture paths. It also
 * converts them into Player objects so they can sit in the same lists as real players.
 */
using System.Collections.Generic;
using IQ;

namespace BriraVel
{
	public static class ImaginaryPlayerManager
	{
		public class ImaginaryFriend
		{
			public ImaginaryFriend(string name, int record, string texturePath)
			{
				this.Name = name;
				this.Record = record;
				this.TexturePath = texturePath;
			}

			public string Name { get; private set; }
			public int Record { get; private set; }
			public string TexturePath { get; private set; }
			
			/// <summary>
			/// The Player id is the name's hash plus the record; the other fields carry the name,
			/// texture path and score.
			/// </summary>
			public Player FakeAsIQPlayer ()
			{
				return new Player (Name.GetHashCode () + Record) {
					firstName = Name,
					lastName = TexturePath, // texture is fetched from here
					Score = Record,
					age = -1, // indicator for imaginary user
				};
			}			
		}
		
		
		/// <summary>
		/// Builds a new list on each call, so changing it affects no other caller; records rise
		/// from 1000 to 30000.
		/// </summary>
		public static List<ImaginaryFriend> GetImaginaryFriends ()
		{
			return new List<ImaginaryFriend> {
				new ImaginaryFriend ("Gen. Turdezilla", 1000, "ImaginaryFriends/fly_general_1"),
				new ImaginaryFriend ("Gen. Streptobuzz", 5000, "ImaginaryFriends/fly_general_2"),
				new ImaginaryFriend ("Gen. BigFatBuzz", 10000, "ImaginaryFriends/fly_general_3"),
				new ImaginaryFriend ("Gen. Buzztardo", 20000, "ImaginaryFriends/fly_general_4"),
				new ImaginaryFriend ("Gen. Buzzkill", 30000, "ImaginaryFriends/fly_general_5"),
			};
		}
		
		public static List<Player> GetImaginaryIQFriends ()
		{
			var imaginaryFriends = GetImaginaryFriends ();
			var list = new List<Player> ();
			foreach (var imaginaryFriend in imaginaryFriends)
			{
				list.Add (imaginaryFriend.FakeAsIQPlayer ());
			}
			
			return list;
		}
	}
}
