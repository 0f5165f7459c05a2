/*
 * Rejects an empty DataAccessDomain configuration collection by throwing
 * ConfigurationErrorsException when the configuration system validates it.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
	using System;
	using System.Configuration;

	public class CollectionNotEmptyValidator : ConfigurationValidatorBase
	{
		public override bool CanValidate(Type type)
		{
			return type == typeof(ConfigurationElementCollection<DataAccessDomain>);
		}

		public override void Validate(object value)
		{
			// A value that is not a ConfigurationElementCollection fails this cast with
			// InvalidCastException.
			if (((ConfigurationElementCollection)value).Count == 0)
			{
				throw new ConfigurationErrorsException("Collection should contain at least one element.");
			}
		}
	}
}
