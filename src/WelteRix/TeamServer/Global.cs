/*
 * Keeps one shared Global object, built once by the static field initializer and reached through
 * Instance, so every caller sees the same CheckedOutFiles list.
 */
using System.Net.Sockets;
using System.Collections;

namespace WelteRix.TeamServer
{
	public class Global
	{
		#region singleton
		public static Global Instance
		{
			get
			{
				return Global._instance;
			}
		}
		
		static readonly Global _instance = new Global();
		#endregion
		
		#region properties

		/// <summary>
		/// Untyped list: items come back as object and need a cast.
		/// </summary>
		public ArrayList CheckedOutFiles = new ArrayList();

		#endregion
		
		#region constructors
		
		/// <summary>
		/// Singleton
		/// </summary>
		private Global()
		{}
		
		#endregion
	}
}
