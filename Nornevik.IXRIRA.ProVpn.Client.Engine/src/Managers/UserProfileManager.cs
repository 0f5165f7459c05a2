/*
 * Keeps the signed-in user's profile and billing data, and raises a change event whenever either
 * reference is replaced. Credentials live in two places: the last-known fields, which every
 * AuthenticateAsync call sets, and the settings provider, which keeps them only while auto-login
 * is on. A dispatch timer is built and configured in the constructor but fires only after
 * AuthenticateTimerStart. Each tick signs in again with the last-known credentials through a
 * backoff retry, and a returned status other than Success raises AuthenticateFailed.
 */
using System;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;
using Nornevik.Util.Logging;
using Nornevik.Util.Time;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    internal class UserProfileManager : IUserProfileManager, IDisposable
    {
        private const string LoggerCategory = "ENG.UPM";
        /// <summary>
        /// Sets how many doubling delays follow the immediate attempt. With 5, the attempt-interval
        /// array has six entries.
        /// </summary>
        private const int MaximumAuthenticationRetryCount = 5;

        private readonly IDataService _dataService;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IDispatchTimer _authenticationCheckTimer;

        private bool _disposed;

        /// <summary>
        /// The default and the maximum are the same value. The range check treats the maximum as
        /// exclusive, so an override of exactly 24 hours falls back to the default, which gives the
        /// same result.
        /// </summary>
        private static readonly TimeSpan AuthenticationCheckIntervalDefault = TimeSpan.FromHours(24);
        private static readonly TimeSpan AuthenticationCheckIntervalMin = TimeSpan.FromMinutes(3);
        private static readonly TimeSpan AuthenticationCheckIntervalMax = AuthenticationCheckIntervalDefault;

        /// <summary>
        /// Seeded from settings at construction and overwritten on each AuthenticateAsync call even
        /// when auto-login is off. The timer reads these. PasswordClear and UsernameClear change
        /// only the settings copies, not these fields.
        /// </summary>
        private string _lastKnownUsername;
        private SecureString _lastKnownPassword;

        public string LastKnownUserName => _lastKnownUsername;

        public SecureString LastKnownPassword => _lastKnownPassword;

        public event EventHandler UserProfileInfoChanged;

        private void OnUserProfileInfoChanged(EventArgs args)
        {
            UserProfileInfoChanged?.Invoke(this, args);
        }

        public event EventHandler BillingInfoChanged;

        private void OnBillingInfoChanged(EventArgs args)
        {
            BillingInfoChanged?.Invoke(this, args);
        }

        public event EventHandler PasswordCleared;

        private void OnPasswordCleared(EventArgs args)
        {
            PasswordCleared?.Invoke(this, args);
        }

        public event EventHandler UsernameCleared;

        private void OnUsernameCleared(EventArgs args)
        {
            UsernameCleared?.Invoke(this, args);
        }

        public event EventHandler<AuthenticateTimerEventArgs> AuthenticateFailed;

        private void OnAuthenticateFailed(AuthenticateTimerEventArgs args)
        {
            AuthenticateFailed?.Invoke(this, args);
        }

        public bool IsAutoLoginEnabled
        {
            get => _settingsProvider.AutoLoginEnabled;
            set => _settingsProvider.AutoLoginEnabled = value;
        }

        public UserProfileManager(
            IDataService dataService,
            ISettingsProvider settingsProvider,
            Func<IDispatchTimer> dispatchTimerFactory,
            VpnClientEngineOptions vpnClientEngineOptions)
        {
            if (dataService == null)
            {
                throw Error.ArgumentNull(nameof(dataService));
            }

            if (settingsProvider == null)
            {
                throw Error.ArgumentNull(nameof(settingsProvider));
            }

            if (dispatchTimerFactory == null)
            {
                throw Error.ArgumentNull(nameof(dispatchTimerFactory));
            }

            if (vpnClientEngineOptions == null)
            {
                throw Error.ArgumentNull(nameof(vpnClientEngineOptions));
            }

            _dataService = dataService;
            _settingsProvider = settingsProvider;
            _authenticationCheckTimer = AuthenticationCheckTimerCreateAndSetup(dispatchTimerFactory, vpnClientEngineOptions);
            _lastKnownUsername = _settingsProvider.Username;
            _lastKnownPassword = _settingsProvider.Password;
        }

        private BillingInfo _billingInfo;
        private UserProfileInfo _userProfileInfo;

        /// <summary>
        /// Compares by reference. A new but equal object still raises BillingInfoChanged, while
        /// assigning the same instance, or null twice, raises nothing.
        /// </summary>
        public BillingInfo BillingInfo
        {
            get => _billingInfo;

            set
            {
                if (!ReferenceEquals(_billingInfo, value))
                {
                    _billingInfo = value;
                    OnBillingInfoChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// These are the stored settings copies, separate from the last-known fields above.
        /// </summary>
        private string Username
        {
            get => _settingsProvider.Username;
            set => _settingsProvider.Username = value;
        }

        private SecureString Password
        {
            get => _settingsProvider.Password;
            set => _settingsProvider.Password = value;
        }

        public UserProfileInfo UserProfileInfo
        {
            get => _userProfileInfo;

            private set
            {
                if (!ReferenceEquals(_userProfileInfo, value))
                {
                    _userProfileInfo = value;
                    OnUserProfileInfoChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Example: with auto-login on, username "a" and an empty password, this returns false. All
        /// four conditions must hold.
        /// </summary>
        public bool AuthenticationAutoGet()
        {
            return IsAutoLoginEnabled &&
                   !string.IsNullOrEmpty(Username) &&
                   Password != null &&
                   Password.Length != 0;
        }

        /// <summary>
        /// The last-known credentials are set before the service call, so they keep the new values
        /// even if Authenticate throws. In that case the settings are left untouched. The returned
        /// profile is assigned whatever its status is.
        /// </summary>
        public async Task AuthenticateAsync(
            string username,
            SecureString password,
            CancellationToken token)
        {
            if (username == null)
            {
                throw new ArgumentNullException(nameof(username));
            }

            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            _lastKnownUsername = username;
            _lastKnownPassword = password;

            UserProfileInfo = await _dataService.Authenticate(username, password, token);

            if (IsAutoLoginEnabled)
            {
                Username = username;
                Password = password;
            }
            else
            {
                // Only the references are dropped. The SecureString passed in is not wiped here,
                // unlike in PasswordClear.
                Username = null;
                Password = null;
            }
        }

        public async Task BillingInfoGetAsync(string userName, SecureString password, CancellationToken token)
        {
            if (userName == null)
            {
                throw new ArgumentNullException(nameof(userName));
            }

            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // Uses the credentials passed in, not the last-known ones.
            BillingInfo = await _dataService.BillingInfoGet(userName, password, token);
        }

        /// <summary>
        /// Wipes the stored SecureString's contents before dropping the reference. The event fires
        /// even when no password was stored.
        /// </summary>
        public void PasswordClear()
        {
            Password?.Clear();
            Password = null;
            OnPasswordCleared(EventArgs.Empty);
        }

        public void UsernameClear()
        {
            Username = null;
            OnUsernameCleared(EventArgs.Empty);
        }

        /// <summary>
        /// Each setter raises its changed event only if its value was non-null before this call.
        /// </summary>
        public void DataClear()
        {
            BillingInfo = null;
            UserProfileInfo = null;
        }

        /// <summary>
        /// The interval was fixed at construction. Starting the timer is what turns on periodic
        /// re-authentication.
        /// </summary>
        public void AuthenticateTimerStart()
        {
            _authenticationCheckTimer.Start();
        }

        public void AuthenticateTimerStop()
        {
            _authenticationCheckTimer.Stop();
        }

        /// <summary>
        /// Virtual, so a subclass can supply other delays. With a retry count of 5, Range gives
        /// 0..4, which maps to 1, 2, 4, 8 and 16. Prefixing 0 yields [0, 1, 2, 4, 8, 16] minutes.
        /// </summary>
        protected virtual TimeSpan[] AttemptIntervalsGet()
        {
            return
                new[] { 0 }.Concat(
                from e in Enumerable.Range(0, MaximumAuthenticationRetryCount)
                select (int)Math.Pow(2, e))
                    .Select(i => TimeSpan.FromMinutes(i))
                    .ToArray();
        }

        private IDispatchTimer AuthenticationCheckTimerCreateAndSetup(
            Func<IDispatchTimer> dispatchTimerFactory,
            VpnClientEngineOptions options)
        {
            var dispatchTimer = dispatchTimerFactory();

            // The effective interval is resolved before the handler is attached. The log records
            // that resolved value, so a rejected override shows up as 24 hours next to the value
            // that was passed.
            var interval = AuthenticationCheckIntervalGet(options);

            dispatchTimer.Interval = interval;
            dispatchTimer.Elapsed += DispatchTimer_Elapsed;

            if (options.AuthenticationRegularCheckInterval.HasValue)
            {
                LoggerService.DiagnosticsLog(
                    Severity.Info,
                    LoggerCategory,
                    $"Regular authentication interval override: {interval} " +
                    $"(Value passed: {options.AuthenticationRegularCheckInterval.Value}).",
                    null);
            }

            return dispatchTimer;
        }

        /// <summary>
        /// An out-of-range override falls back to the default instead of being clamped to the
        /// nearest bound. For example, 2 minutes gives 24 hours, 10 minutes gives 10 minutes, and
        /// 30 hours gives 24 hours.
        /// </summary>
        private static TimeSpan AuthenticationCheckIntervalGet(VpnClientEngineOptions options)
        {
            var interval = AuthenticationCheckIntervalDefault;

            if (options.AuthenticationRegularCheckInterval.HasValue)
            {
                var regularCheckInterval = options.AuthenticationRegularCheckInterval.Value;
                if (regularCheckInterval >= AuthenticationCheckIntervalMin
                    && regularCheckInterval < AuthenticationCheckIntervalMax)
                {
                    interval = options.AuthenticationRegularCheckInterval.Value;
                }
            }

            return interval;
        }

        /// <summary>
        /// async void because it handles a timer event. The credentials are read when the timer
        /// fires, so a newer AuthenticateAsync changes what the next tick uses. The result is only
        /// inspected and never stored in UserProfileInfo.
        /// </summary>
        private async void DispatchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var attemptIntervals = AttemptIntervalsGet();

            try
            {
                var userProfileInfo = await AuthenticateAsyncRetry(
                    _lastKnownUsername,
                    _lastKnownPassword,
                    attemptIntervals);

                // Only a returned status other than Success raises AuthenticateFailed. Failed attempts go
                // to the catch instead.
                if (userProfileInfo.Status != UserAccountStatus.Success)
                {
                    OnAuthenticateFailed(new AuthenticateTimerEventArgs(userProfileInfo.Status));
                }
            }
            catch (AggregateException excep)
            {
                MessageService.Log("ENG.DA.100010", excep);
            }
        }

        /// <summary>
        /// Each attempt first waits its interval, so the first attempt, with an interval of 0, runs
        /// at once. The captured variable keeps the result of the last attempt that completed.
        /// CancellationToken.None means stopping the timer does not cancel attempts already
        /// running.
        /// </summary>
        private async Task<UserProfileInfo> AuthenticateAsyncRetry(
            string userName,
            SecureString password,
            TimeSpan[] attemptIntervals)
        {
            var userProfileInfo = default(UserProfileInfo);

            await Retry.Do(
                async attemptInterval =>
                {
                    await TimeService.Delay(attemptInterval);

                    userProfileInfo = await _dataService.Authenticate(
                        userName,
                        password,
                        CancellationToken.None);
                },
                attemptIntervals);

            return userProfileInfo;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed timer is released, and only on the Dispose() path. The flag makes
        /// repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _authenticationCheckTimer?.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// The finalizer path passes false, so it marks the object disposed without touching the
        /// timer.
        /// </summary>
        ~UserProfileManager()
        {
            Dispose(false);
        }
    }
}
