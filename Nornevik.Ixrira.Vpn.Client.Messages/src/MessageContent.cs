/*
 * Immutable user-facing message built from resources or repositories, and rebuilt by
 * MessageManager when field overrides exist.
 */
using System;
using Nornevik.Util;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	public class MessageContent
	{
		public string Title { get; }

		public string Text { get; }

		public string Information { get; }

		public Uri HelpUri { get; }


		public MessageContent(
			string title,
			string text,
			string information,
			Uri helpUri)
		{
			// Title and text are required; Information and HelpUri may be null.
			if (title == null)
				throw Error.ArgumentNull(nameof(title));

			if (text == null)
				throw Error.ArgumentNull(nameof(text));

			this.Title = title;
			this.Text = text;
			this.Information = information;
			this.HelpUri = helpUri;
		}
	}
}
