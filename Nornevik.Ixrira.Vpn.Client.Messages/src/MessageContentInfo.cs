/*
 * Resource keys MessageManager reads to build a MessageContent: title and text keys are required,
 * while a null info or help-URL key leaves that MessageContent field null.
 */
using Nornevik.Util;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	public class MessageContentInfo
	{
		public string TitleResourceKey { get; }

		public string TextResourceKey { get; }

		public string InfoResourceKey { get; }

		public string HelpUrlResourceKey { get; }


		public MessageContentInfo(
			string titleResourceKey,
			string textResourceKey,
			string infoResourceKey = null,
			string helpUrlResourceKey = null)
		{
			if (titleResourceKey == null)
				throw Error.ArgumentNull(nameof(titleResourceKey));

			if (textResourceKey == null)
				throw Error.ArgumentNull(nameof(textResourceKey));

			this.TitleResourceKey = titleResourceKey;
			this.TextResourceKey = textResourceKey;
			this.InfoResourceKey = infoResourceKey;
			// The help-URL resource must hold an absolute URI string, because MessageManager
			// passes it to new Uri.
			this.HelpUrlResourceKey = helpUrlResourceKey;
		}
	}
}
