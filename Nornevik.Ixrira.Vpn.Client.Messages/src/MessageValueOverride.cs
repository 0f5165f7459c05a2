/*
 * One replacement value for a single MessageContent field, read by
 * MessageManager.MessageValueOverridesApply.
 */
using System;

using Nornevik.Util;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	public class MessageValueOverride
	{
		public MessageField MessageField { get; }

		public string Value { get; }

		public MessageValueOverride(
			MessageField messageField,
			string value)
		{
			// Rejects undefined values such as (MessageField)99. Value may be null, which
			// MessageManager treats as no override.
			if (Enum.IsDefined(typeof(MessageField), messageField) == false)
			{
				throw Error.Argument(
					$@"Passed value ""{messageField}"" as ""{nameof(messageField)}"" argument " +
					$@"is not a defined value of {nameof(MessageField)} enumeration.");
			}

			this.MessageField = messageField;
			this.Value = value;
		}
	}
}
