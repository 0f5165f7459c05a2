/*
 * Result of an authentication request, filled by data-contract deserialization into private fields
 * and exposed read-only through virtual getters.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Nornevik.Util.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
    [DataContract]
    public class UserProfileInfo
    {
        #region Private Properties

        /// <summary>
        /// status is marked required while userAccount is optional, so UserAccount may be null even
        /// when Status is set.
        /// </summary>
        [DataMember(Name = "status", IsRequired = true)]
        private UserAccountStatus _status;

        [DataMember(Name = "userAccount", IsRequired = false)]
        private UserAccount _userAccount;

        #endregion Private Properties

        #region Public properties

        public virtual UserAccountStatus Status
        {
            get { return _status; }
        }

        public virtual UserAccount UserAccount
        {
            get { return _userAccount; }
        }

        #endregion Public properties
    }
}
