using System;

namespace RALNOZA.QTMSecurity
{
    /// <summary>
    /// The security settings QSecurity keeps in Security.config (BinaryFormatter). It stays in
    /// this assembly and holds only primitive, string and own-assembly fields, because
    /// SecurityConfigBinder accepts no other types.
    /// </summary>
    [Serializable]
    internal class SecurityConfiguration
    {
        private SecurityMode securityMode = SecurityMode.WindowsUserGroup;
        private bool disableAll = false;
        private string password = null;

        public SecurityMode SecurityMode
        {
            get { return securityMode; }
            set { securityMode = value; }
        }

        public bool DisableAll
        {
            get { return disableAll; }
            set { disableAll = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }
}
