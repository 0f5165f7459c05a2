using System.Runtime.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	/// <summary>
	/// Provides static data for IXRIRA! for windows.
	/// </summary>
	[DataContract]
	public class StaticDataIxriraWin : StaticData
	{
		#region StaticData Members

		/// <summary>
		/// The update info is read from this key for this edition; the missing key makes
		/// deserialization fail.
		/// </summary>
		[DataMember(Name = "version3_win", IsRequired = true)]
		private readonly UpdateInfo _updateInfo;

		public override UpdateInfo UpdateInfo
		{
			get { return _updateInfo; }
		}
		#endregion
	}
}
