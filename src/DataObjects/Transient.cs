/*
 * Objects that travel with a login: the session details it hands back and the client machine's
 * environment sent with it.
 */
using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Transient
{
    public class DOUserSession : DOBase
    {
        public Guid SessionKey { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// The key of the company database this session works in.
        /// </summary>
        public int DatabaseKey { get; set; }
        public ApplicationType AppType { get; set; }
        public DateTime LoginTime { get; set; }
        public List<string> Messages { get; set; }
    }

    public class DOEnvironment : DOBase
    {
        public string MachineName { get; set; }
        public string WindowsUserName { get; set; }
        public string ClientVersion { get; set; }
    }
}
