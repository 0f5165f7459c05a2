/*
 * Implements ISpeedTestManager with no fields and an empty constructor.
 */
#region Using Directives

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
	internal class SpeedTestManager:ISpeedTestManager
	{
		#region Class Members
		#endregion


		#region Constructors

		public SpeedTestManager()
		{
		}
		#endregion
		}
}
