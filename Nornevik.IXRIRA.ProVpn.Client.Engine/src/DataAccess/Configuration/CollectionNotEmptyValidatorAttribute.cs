/*
 * Attaches CollectionNotEmptyValidator to a configuration property; each ValidatorInstance read
 * returns a new validator.
 */
using System.Configuration;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
	public class CollectionNotEmptyValidatorAttribute : ConfigurationValidatorAttribute
	{
		public override ConfigurationValidatorBase ValidatorInstance
		{
			get { return new CollectionNotEmptyValidator(); }
		}
	}
}
