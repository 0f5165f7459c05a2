/*
 * Static entry point that forwards every call to one shared IMessageManager, a MessageManager by
 * default. MessageManagerSet swaps that instance. Repositories and overrides registered earlier
 * stay with the old instance, so the swap must come before registration.
 */
using Nornevik.Util;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	public static class MessageService
	{
		static IMessageManager _instance = new MessageManager();

		/// <summary>
		/// Gives code in this assembly read access to the current manager.
		/// </summary>
		internal static IMessageManager Instance => _instance;


		public static void MessageManagerSet(IMessageManager messageManager)
		{
			if (messageManager == null)
				throw Error.ArgumentNull(nameof(messageManager));

			_instance = messageManager;
		}


		/// <summary>
		/// Unlike the other forwards this has no null check, so passing null turns overrides off on
		/// a MessageManager.
		/// </summary>
		public static void MessageValueOverrideRepositorySet(IMessageValueOverrideRepository repository) =>
			_instance.MessageValueOverrideRepositorySet(repository);


		public static void MessageRepositoryRegister(
			IMessageRepository messageRepository)
		{
			if (messageRepository == null)
				throw Error.ArgumentNull(nameof(messageRepository));


			_instance.MessageRepositoryRegister(messageRepository);
		}


		public static MessageContent MessageContentGet(
			string id,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			return _instance.MessageContentGet(id, args);
		}


		public static void DiagnosticsLog(
			string id,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			_instance.DiagnosticsLog(id, args);
		}

		public static void Log(
			string id,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			_instance.Log(id, args);
		}

		public static void Log(
			string id,
			System.Exception exception,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			if (exception == null)
				throw Error.ArgumentNull(nameof(exception));

			_instance.Log(id, exception, args);
		}

		public static void Log(ExceptionBase exception)
		{
			if (exception == null)
				throw Error.ArgumentNull(nameof(exception));

			_instance.Log(exception);
		}
	}
}
