/*
 * Builds the server-selector strategy for a selection mode, handing each strategy the shared test
 * factory and the caller's options.
 */
#region Using Directives

using System.ComponentModel;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectorStrategies;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Factory
{
	internal class ServerSelectorStrategyFactory:IServerSelectorStrategyFactory
	{
		#region Class Members

		private readonly ITestFactory _testFactory;
		#endregion


		#region Constructors

		public ServerSelectorStrategyFactory(ITestFactory testFactory)
		{
			// Stored as given and passed to every strategy this factory creates.
			_testFactory = testFactory;
		}
		#endregion


		#region Properties

		#endregion


		#region Utilities

		#region Public Methods

		/// <summary>
		/// Location, Privacy and AntiCensorship each map to their own strategy class. Any other
		/// value, such as an undefined integer cast to SelectionMode, throws
		/// InvalidEnumArgumentException, so the method never returns null.
		/// </summary>
		public IServerSelectorStrategy GetInstance(SelectionMode selectionMode, ServerSelectorOptions options)
		{
			IServerSelectorStrategy result=null;
			switch (selectionMode)
			{
				case SelectionMode.Location:
				{
					result=new LocationModeServerSelectorStrategy(_testFactory, options);
					break;
				}
				case SelectionMode.Privacy:
				{
					result=new PrivacyModeServerSelectorStrategy(_testFactory, options);
					break;
				}
				case SelectionMode.AntiCensorship:
				{
					result=new AntiCensorshipModeServerSelectorStrategy(_testFactory, options);
					break;
				}
				default:
				{
					throw new InvalidEnumArgumentException(nameof(selectionMode));
				}
			}

			return result;
		}
		#endregion
		#endregion

	}
}
