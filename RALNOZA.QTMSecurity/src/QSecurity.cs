/*
 * Tracks the current user's access level (Operator, Technician or Engineer) in static state and
 * raises an event whenever that level changes. The level comes from one of two modes held in a
 * binary-serialized configuration file: membership of Windows groups for the current identity,
 * which may be impersonated, or a shared password that grants Engineer. The static constructor
 * sets the principal policy and loads the configuration before any member runs. Login impersonates
 * a Windows account through LogonUser and then re-derives the level. The mode-switching and
 * password-change methods require Engineer and write the configuration back. Group names passed to
 * login subscribers come from a web service, with a directory global-catalog search as the
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net;
using System.Xml;
using System.ComponentModel;

namespace RALNOZA.QTMSecurity
{   
    /// <summary>
    /// Members are declared in ascending order of privilege, and the Is* properties compare with
    /// &gt;=, so reordering them changes who passes each check; for example, Engineer &gt;=
    /// Technician is true.
    /// </summary>
    public enum AccessLevel
    {
        Operator,
        Technician,
        Engineer
    }
    
    /// <summary>
    /// Stored in the configuration; it decides whether SetAccessLevel() derives the level from
    /// Windows groups or resets it to Operator until a password login follows.
    /// </summary>
    internal enum SecurityMode
    {
        // User is logged out and not using any password, 
        // but logged into Windows with his Windows user account.
        WindowsUserGroup,      
        // User is logged and typed in a password.
        Password               
    }

    public class QSecurity
    {                       
        /// <summary>
        /// These names are checked both under the user's own domain and under the literal "NA"
        /// domain in AssignAccessUsingNetworkOrGroup and the other group checks.
        /// </summary>
        internal const string QSPR_OPERATORS = "QSPR Operators";
        internal const string QSPR_TECHNICIANS = "QSPR Technicians";
        internal const string QSPR_ENGINEERS = "QSPR Engineers";
        internal const string QTM_TECHNICIANS = "QTM Technicians";
        internal const string QTM_ENGINEERS = "QTM Engineers";
        /// <summary>
        /// These begin with a backslash because they are appended directly to the machine name,
        /// forming a local group name such as MACHINE\QSPR Power Users.
        /// </summary>
        internal const string BUILTIN_QSPR_POWER_USERS = @"\QSPR Power Users";
        internal const string BUILTIN_QSPR_TECH_USERS = @"\QSPR Tech Users";
        internal const string BUILTIN_QTM_POWER_USERS = @"\QTM Power Users";
        internal const string BUILTIN_QTM_TECH_USERS = @"\QTM Tech Users";        

        /// <summary>
        /// GetConfigFilePath combines this folder with the application base directory; Path.Combine
        /// returns its second argument when that argument is rooted, so on Windows this absolute
        /// folder is used unchanged.
        /// </summary>
        internal const string SECURITY_CONFIG_FOLDER = (@"C:\Talvavan\Common\Security");
        internal const string SECURITY_CONFIG_FILE = "Security.config";

        /// <summary>
        /// Raised only through OnUserAccessLevelChanged, and only when the stored level really
        /// changes; the sender is the string "QSecurity".
        /// </summary>
        public static event UserAccessLevelChangedEventHandler UserAccessLevelChanged;
        /// <summary>
        /// Invoked after a successful Login with the groups from GetAllGroups; Logout does not
        /// invoke it.
        /// </summary>
        public static Action<List<string>> OnUserLoginChanged { get; set; }

        /// <summary>
        /// Holds the context from the last Login so that Logout can revert the thread to the
        /// process identity.
        /// </summary>
        static WindowsImpersonationContext impersonationContext = null;
        static bool impersonating = false;					// field to track the state of impersonation.
        /// <summary>
        /// Starts at Operator and is not derived in the static constructor, so it stays Operator
        /// until SetAccessLevel or a login runs.
        /// </summary>
        static AccessLevel userAccessLevel = AccessLevel.Operator;
        /// <summary>
        /// Keeps the SecurityConfiguration defaults when no file exists; LoadSecurityConfig
        /// replaces it with the deserialized contents when one does.
        /// </summary>
        static SecurityConfiguration securityConfig = new SecurityConfiguration();

        public static AccessLevel UserAccessLevel
        {
            get { return QSecurity.userAccessLevel; }
        }

        public static bool IsPasswordMode
        {
            get
            {
                return securityConfig.SecurityMode == SecurityMode.Password;   
            }
        }
        public static bool IsSecurityDisabled
        {
            get
            {
                return securityConfig.DisableAll;
            }
        }

        /// <summary>
        /// The WindowsPrincipal policy makes thread principals Windows principals, and loading the
        /// configuration here means every static member sees the persisted mode and settings.
        /// </summary>
        static QSecurity()
        {
            System.AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
            LoadSecurityConfig();
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(
            string principal,
            string domain,
            string password,
            LogonTypes logonType,
            LogonProviders logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("Kernel32.dll")]
        private static extern int GetLastError();

        public static bool Impersonating
        {
            get
            {
                return impersonating;
            }
        }

        /// <summary>
        /// Returns true for every defined level, because Operator is the lowest value.
        /// </summary>
        public static bool IsOperator
        {
            get
            {
                if (userAccessLevel >= AccessLevel.Operator)
                    return true;
                else
                    return false;
            }
        }

        public static bool IsEngineer
        {
            get
            {
                if (userAccessLevel >= AccessLevel.Engineer)
                    return true;
                else
                    return false;
            }
        }

        public static bool IsTechnician
        {
            get
            {
                if (userAccessLevel >= AccessLevel.Technician)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Ends any earlier impersonation first so contexts don't stack. On success the thread
        /// impersonates the new token, the level is recomputed from that identity's groups, and
        /// subscribers receive its groups. Any exception makes the method return false.
        /// </summary>
        public static bool Login(string userName, string password, string domain)
        {
            try
            {
                if (impersonating)
                {
                    Logout();
                }

                IntPtr token;
                bool success = LogonUser(userName, domain, password, LogonTypes.Interactive, LogonProviders.Default, out token);

                if (success)
                {                    
                    ImpersonateIdentity(token);

                    // Call Event Subscribers 
                    if (OnUserLoginChanged != null)
                    {                     
                        // GetAllGroups runs while impersonating, so WindowsIdentity.GetCurrent
                        // inside it reports the logged-in account rather than the process account.
                        OnUserLoginChanged?.Invoke(GetAllGroups().ToList());
                    }                   
                }

                return success;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Undo reverts the thread to the process identity, and SetAccessLevel() then recomputes
        /// the level from that identity, or sets Operator in password mode. The method returns true
        /// even when nothing was impersonated.
        /// </summary>
        public static bool Logout()
        {
            try
            {
                if (impersonationContext != null)
                {
                    impersonationContext.Undo();
                    // no longer impersonate identity.
                    SetAccessLevel();
                    impersonating = false;
                }

                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Compares the text with the stored password by plain string equality; a match raises the
        /// level to Engineer whichever mode is active.
        /// </summary>
        public static bool PasswordLogin(string password)
        {
            try
            {
                if (securityConfig.Password == password)
                {
                    SetAccessLevel(AccessLevel.Engineer);
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Drops the level to Operator unconditionally, even in Windows group mode; it stays there
        /// until SetAccessLevel() or a login recomputes it.
        /// </summary>
        public static bool PasswordLogout()
        {
            try
            {
                SetAccessLevel(AccessLevel.Operator);
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Requires the current level to be Engineer, the old password to match and both new
        /// entries to agree. There is no catch, so if the save throws, the exception reaches the
        /// caller after the in-memory password has already changed.
        /// </summary>
        public static bool ChangePassword(string oldPass, string newPass, string confirmPass)
        {
            bool ret = false;

            if (IsEngineer && securityConfig.Password == oldPass && newPass == confirmPass)
            {
                securityConfig.Password = newPass;
                SaveSecurityConfig();
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Works only from Windows group mode and only for an Engineer, and the password must be
        /// non-empty and confirmed. The level is left unchanged, so the user stays Engineer until
        /// PasswordLogout or SetAccessLevel() drops it to Operator.
        /// </summary>
        public static bool SwitchToPasswordMode(string password, string confirmPass)
        {
            try
            {
                if (IsEngineer && securityConfig.SecurityMode != SecurityMode.Password && (password == confirmPass && !string.IsNullOrEmpty(password)))
                {
                    securityConfig.SecurityMode = SecurityMode.Password;
                    securityConfig.Password = password;
                    SaveSecurityConfig();
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// The stored password stays in the configuration. SetAccessLevel() then recomputes the
        /// level from Windows groups at once, which can lower it.
        /// </summary>
        public static bool SwitchToWindowsGroupMode()
        {
            try
            {
                if (IsEngineer && securityConfig.SecurityMode == SecurityMode.Password)
                {
                    securityConfig.SecurityMode = SecurityMode.WindowsUserGroup;
                    SaveSecurityConfig();
                    SetAccessLevel();
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Treats Engineer in password mode as a password login; SwitchToPasswordMode also leaves
        /// an Engineer in that state.
        /// </summary>
        public static bool LoggedInWithPassword()
        {
            if (IsEngineer && securityConfig.SecurityMode == SecurityMode.Password)
                return true;

            return false;
        }

        /// <summary>
        /// Builds an identity from the LogonUser token and impersonates it on the current thread.
        /// Failures are swallowed, so Login can still return true while the level stays unchanged.
        /// </summary>
        private static void ImpersonateIdentity(IntPtr logonToken)
        {
            try
            {                
                // Create a WindowsIdentity instance from a token.
                WindowsIdentity wireIdentity = new WindowsIdentity(logonToken, "NTLM", WindowsAccountType.Normal, true);
                impersonationContext = wireIdentity.Impersonate();		// impersonate access for the current security context.
                impersonating = true;									// indicate that impersonation is on.

                SetAccessLevel();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the folder when it is missing, so a missing directory doesn't make the
        /// FileStream open fail.
        /// </summary>
        private static string GetConfigFilePath()
        {
            // Where a drive letter roots no path (Mono), the folder is taken beside the program and with the
            // platform's separator: Directory and File would keep the backslashes in one name, FileStream not.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SECURITY_CONFIG_FOLDER.Replace('\\', Path.DirectorySeparatorChar));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            return Path.Combine(folder, SECURITY_CONFIG_FILE);
        }

        /// <summary>
        /// A missing file leaves the current defaults in place. An unreadable file, or one naming a
        /// type the binder rejects, is replaced in memory by a fresh configuration in Windows group
        /// mode, but the file on disk is not rewritten.
        /// </summary>
        private static void LoadSecurityConfig()
        {
            string configFile = GetConfigFilePath();
            if (File.Exists(configFile))
            {
                FileStream file = new FileStream(configFile, FileMode.Open, FileAccess.Read);
                try
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new SecurityConfigBinder();
                    securityConfig = (SecurityConfiguration)formatter.Deserialize(file);
                }
                catch (Exception e)
                {
                    securityConfig = new SecurityConfiguration();
                    // set default as windows user group security based.
                    securityConfig.SecurityMode = SecurityMode.WindowsUserGroup;
                    Console.WriteLine("Failed to read security configuration. " + e.Message);
                }
                finally
                {
                    file.Close();
                }
            }
        }

        /// <summary>
        /// Writes the file only in password mode; in Windows group mode it does nothing.
        /// </summary>
        public static void SaveSecuritySettings()
        {
            if (securityConfig.SecurityMode == SecurityMode.Password)
                SaveSecurityConfig();
        }

        /// <summary>
        /// FileMode.Create truncates any existing file before serializing, so a failed Serialize
        /// can leave the file empty or partial; the exception is logged and rethrown.
        /// </summary>
        private static void SaveSecurityConfig()
        {
            string configFile = GetConfigFilePath();

            FileStream file = new FileStream(configFile, FileMode.Create);
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(file, securityConfig);
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to create security configuration. " + e.Message);
                throw;
            }
            finally
            {
                file.Close();
            }
        }

        /// <summary>
        /// Saves the flag before recomputing the level. With DisableAll set, SetAccessLevel()
        /// grants Engineer to everyone; re-enabling derives the level from the mode again.
        /// </summary>
        public static void EnableSecurity(bool enable)
        {
            securityConfig.DisableAll = !enable;
            SaveSecurityConfig();
            SetAccessLevel();
        }

        /// <summary>
        /// The order of checks matters: DisableAll overrides the mode, password mode then resets
        /// the level to Operator, and only otherwise do Windows groups decide. Exceptions from the
        /// group lookup are logged and leave the level unchanged.
        /// </summary>
        public static void SetAccessLevel()
        {
            try
            {
                if (securityConfig.DisableAll)
                {
                    SetAccessLevel(AccessLevel.Engineer);
                    return;
                }

                if (securityConfig.SecurityMode == SecurityMode.Password)
                {
                    SetAccessLevel(AccessLevel.Operator);
                }
                else
                {
                    AssignAccessUsingNetworkOrGroup();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Setting the level it already holds raises no event.
        /// </summary>
        public static void SetAccessLevel(AccessLevel assignedAccessLevel)
        {
            try
            {
                if (userAccessLevel != assignedAccessLevel)
                {
                    userAccessLevel = assignedAccessLevel;
                    OnUserAccessLevelChanged();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
      
        private static void AssignAccessUsingNetworkOrGroup()
        {
            WindowsPrincipal prin = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            string winIdName = prin.Identity.Name;           
            // This takes the text before the first backslash; a name with no backslash yields the
            // whole name as the domain.
            string domain = winIdName.Split('\\')[0];

            AccessLevel accessLevel;
                        
            if (prin.IsInRole(domain + @"\" + QSPR_ENGINEERS))
            {
                accessLevel = AccessLevel.Engineer;
            }
            else if (prin.IsInRole(domain + @"\" + QTM_ENGINEERS))
            {
                accessLevel = AccessLevel.Engineer;
            }
            else if (prin.IsInRole("NA" + @"\" + QTM_ENGINEERS) || prin.IsInRole("NA" + @"\" + QSPR_ENGINEERS))
            {
                accessLevel = AccessLevel.Engineer;
            }
            else if (prin.IsInRole(SystemInformation.ComputerName + BUILTIN_QSPR_POWER_USERS))
            {
                accessLevel = AccessLevel.Engineer;
            }
            else if (prin.IsInRole(SystemInformation.ComputerName + BUILTIN_QTM_POWER_USERS))
            {
                accessLevel = AccessLevel.Engineer;
            }
            else if (prin.IsInRole(domain + @"\" + QSPR_TECHNICIANS))
            {
                accessLevel = AccessLevel.Technician;
            }
            else if (prin.IsInRole(domain + @"\" + QTM_TECHNICIANS))
            {
                accessLevel = AccessLevel.Technician;
            }            
            else if (prin.IsInRole("NA" + @"\" + QTM_TECHNICIANS) || prin.IsInRole("NA" + @"\" + QSPR_TECHNICIANS))
            {
                accessLevel = AccessLevel.Technician;
            }
            else if (prin.IsInRole(SystemInformation.ComputerName + BUILTIN_QSPR_TECH_USERS))
            {
                accessLevel = AccessLevel.Technician;
            }
            else if (prin.IsInRole(SystemInformation.ComputerName + BUILTIN_QTM_TECH_USERS))
            {
                accessLevel = AccessLevel.Technician;
            }
            else
            {
                accessLevel = AccessLevel.Operator;
            }
           
            // Follows the same change-only rule as SetAccessLevel(AccessLevel): no event fires
            // when the derived level equals the current one.
            if (userAccessLevel != accessLevel)
            {
                userAccessLevel = accessLevel;
                OnUserAccessLevelChanged();
            }
        }

        /// <summary>
        /// Exceptions from subscribers are swallowed. A throwing handler stops later handlers in
        /// the invocation list, but the exception never reaches the code that changed the level.
        /// </summary>
        private static void OnUserAccessLevelChanged()
        {
            try
            {
                if (UserAccessLevelChanged != null)
                {
                    UserAccessLevelChanged("QSecurity", new UserAccessLevelChangedEventArgs(userAccessLevel));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the name under the "NA" domain first and then under the user's own domain;
        /// machine-local groups are not consulted, and the access level is left unchanged.
        /// </summary>
        public static bool InGroup(String grp)
        {
            WindowsPrincipal prin = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            string winIdName = prin.Identity.Name;
            string domain = winIdName.Split('\\')[0];

            if (prin.IsInRole(@"NA" + @"\" + grp))
            {
                return true;
            }

            if (prin.IsInRole(domain + @"\" + grp))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// With an empty collection, the level is kept and the result only reports whether it is
        /// already Engineer. Otherwise the level resets to Operator and becomes Engineer if any
        /// listed group matches under either domain. There is no Technician outcome, so a
        /// Technician outside the list drops to Operator.
        /// </summary>
        public static bool ValidateUserInGroup(QGroupsCollection groups)
        {
            WindowsPrincipal prin = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            AccessLevel tempAccessLevel = userAccessLevel;

            if (groups.Count > 0)
            {
                string winIdName = prin.Identity.Name;
                string domain = winIdName.Split('\\')[0];

                tempAccessLevel = AccessLevel.Operator;

                foreach (var group in groups)
                {

                    if (prin.IsInRole(@"NA" + @"\" + group))
                    {
                        tempAccessLevel = AccessLevel.Engineer;
                    }

                    if (prin.IsInRole(domain + @"\" + group))
                    {
                        tempAccessLevel = AccessLevel.Engineer;
                    }
                }
                
            }
            if (userAccessLevel != tempAccessLevel)
            {
                userAccessLevel = tempAccessLevel;
                OnUserAccessLevelChanged();
            }


            return (tempAccessLevel == AccessLevel.Engineer); 
        }

        public static List<string> TestQGroups { get; set; }

        /// <summary>
        /// Lower-cases the name and strips the domain: "DOMAIN\User" gives IndexOf 6, plus 1 is 7,
        /// leaving "user". With no backslash, -1 + 1 = 0 keeps the whole name. On any exception it
        /// returns the list as filled up to that point.
        /// </summary>
        private static List<string> GetCurrentUserGroups()
        {
            var groups = new List<String>(); 
            try
            {
                string empId = null;
                WindowsIdentity currentLoggedUser = WindowsIdentity.GetCurrent();

                empId = currentLoggedUser.Name.ToString().ToLower();
                int indexBackSlash = empId.IndexOf(@"\") + 1;
                empId = empId.Substring(indexBackSlash);
                               
                GetGroupsForUsername(groups, empId); 
            }
            catch (Exception)
            {
            }
            return groups;
        }

        /// <summary>
        /// Sends a GET with HTTP Basic authorization and redirects turned off, then parses the XML
        /// reply. The user name is URI-escaped into one query value, and an unset environment
        /// variable gives an empty credential.
        /// </summary>
        private static void GetGroupsForUsername(List<string> groupNames, string username)
        {
            // The service account ("account:password") is this machine's setting, not the program's.
            string authInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable("PEOPLE_SERVICE_ACCOUNT") ?? ""));
            var getUsersGroupRequestUrl = $"https://people-service.example:9402/xml/Enterprise/Solutions/PeopleDS/Public/PDS/getEmployeeGroups?userid={Uri.EscapeDataString(username)}";

            var request = CreateRequest(getUsersGroupRequestUrl);
            request.CookieContainer = new System.Net.CookieContainer();
            request.Method = "GET";
            request.AllowAutoRedirect = false;
            request.Headers.Add("Authorization", "Basic " + authInfo);


            var response = (HttpWebResponse)request.GetResponse();
            var streamReader = new System.IO.StreamReader(response.GetResponseStream());
            string dataString = streamReader.ReadToEnd();

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(dataString);

            var groupNameNodes = xmlDoc.GetElementsByTagName("ns1:cn");
            var groupTypeNodes = xmlDoc.GetElementsByTagName("ns1:qcGroupType");

            // Pairs elements by position, so each group's name element and type element must
            // appear in the same order. Only the types "qgroup" and "mail_list" are kept.
            for (int i = 0; i < groupTypeNodes.Count; i++)
            {
                if (groupTypeNodes[i].InnerText == "qgroup" || groupTypeNodes[i].InnerText == "mail_list")
                {
                    groupNames.Add(groupNameNodes[i].InnerText);
                }
            }
        }

        /// <summary>
        /// The "as" cast returns null when the URI scheme does not produce an HttpWebRequest.
        /// </summary>
        protected static HttpWebRequest CreateRequest(string url)
        {
            return WebRequest.Create(new Uri(url)) as HttpWebRequest;
        }

        /// <summary>
        /// Replaces backslash, asterisk, both parentheses and NUL with a backslash and two
        /// lowercase hex digits, so the user name cannot change the filter's structure; "a*b"
        /// becomes "a\2ab" and "(x)" becomes "\28x\29".
        /// </summary>
        private static string EscapeLdapValue(string value)
        {
            var escaped = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0')
                    escaped.Append('\\').Append(((int)c).ToString("x2"));
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Falls back to the directory only when the web service returned no groups, and appends to
        /// that same list. Any failure returns whatever was collected, which may be empty.
        /// </summary>
        private static List<String> AllGroups()
        {
            var groupArray = GetCurrentUserGroups();
            if (groupArray.Count > 0)
            {
                return groupArray;
            }

            try
            {
                string empId = null;
                WindowsIdentity currentLoggedUser = WindowsIdentity.GetCurrent();

                empId = currentLoggedUser.Name.ToString();
                empId = empId.ToLower();
                int indexBackSlash = empId.IndexOf(@"\") + 1;
                empId = empId.Substring(indexBackSlash);

                // For the user "user", this gives "(&(ObjectClass=person)(sAMAccountName=user))".
                var ldapBaseFilter = String.Format("(&(ObjectClass={0})(sAMAccountName={1}))", "person", EscapeLdapValue(empId));
                var serverAdress = "gc.directory.example:3268";

                string[] requiredProperties = { "fullname" };

                // No administrative credentials are required if the machine is a member of the Active Directory domain that is being queried
                ArrayList listGroups = new ArrayList();
                // Create a DirectoryEntry object that points to the global catalog.
                DirectoryEntry entry = new DirectoryEntry("LDAP://" + serverAdress, null, null, System.DirectoryServices.AuthenticationTypes.Secure);

                DirectorySearcher searcher = new DirectorySearcher(entry);

                searcher.SearchScope = SearchScope.Subtree;
                // Following all referrals lets the search return entries held by other directory
                // servers.
                searcher.ReferralChasing = ReferralChasingOption.All;
                searcher.PropertiesToLoad.AddRange(requiredProperties);
                searcher.Filter = ldapBaseFilter;
                //Execute the search.
                SearchResult result = searcher.FindOne();


                DirectoryEntry members = result.GetDirectoryEntry();
                if (result != null)
                {
                    DirectoryEntry directoryEntryOFUser = new DirectoryEntry(result.Path);
                    // The directory "Groups" method enumerates the user's group memberships as
                    // native objects, and each one is wrapped in a DirectoryEntry to read its
                    // name.
                    object adGroups = directoryEntryOFUser.Invoke("Groups", new object[0]);
                    foreach (object adGroup in (IEnumerable)adGroups)
                    {
                        DirectoryEntry group = new DirectoryEntry(adGroup);
                        listGroups.Add(group.Name);
                        // group.Name is a relative name such as "CN=Engineers"; the Replace leaves
                        // "Engineers".
                        groupArray.Add(group.Name.Replace("CN=", ""));
                    }
                }
            }
            catch (Exception)
            {

            }
            return groupArray;
        }

        /// <summary>
        /// BindingList raises list-change notifications for data binding; Login hands subscribers a
        /// ToList copy instead.
        /// </summary>
        public static BindingList<string> GetAllGroups()
        {
            return new BindingList<string>(AllGroups());
        }

        public static bool LockedQGroup { get; set; } = false;
    }

    /// <summary>
    /// Resolves a type only when the assembly's simple name equals this assembly's and the type
    /// exists there; version and culture are ignored. Any other name throws, and LoadSecurityConfig
    /// turns that into its default configuration.
    /// </summary>
    internal sealed class SecurityConfigBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly ownAssembly = typeof(SecurityConfigBinder).Assembly;
            if (new AssemblyName(assemblyName).Name == ownAssembly.GetName().Name)
            {
                Type type = ownAssembly.GetType(typeName);
                if (type != null)
                    return type;
            }

            throw new SerializationException("Unexpected type in security configuration: " + typeName);
        }
    }

    /// <summary>
    /// Since the event is raised from static code, the sender is the string "QSecurity" rather than
    /// an instance.
    /// </summary>
    public delegate void UserAccessLevelChangedEventHandler(object sender, UserAccessLevelChangedEventArgs e);

    /// <summary>
    /// Carries the level at the moment of the change and cannot be altered afterwards.
    /// </summary>
    public class UserAccessLevelChangedEventArgs
    {
        private AccessLevel userAccessLevel;

        public UserAccessLevelChangedEventArgs(AccessLevel userAccessLevel)
        {
            this.userAccessLevel = userAccessLevel;
        }

        public AccessLevel UserAccessLevel
        {
            get { return userAccessLevel; }
        }
    }

    #region Helper Objects/Enums

    /// <summary>
    /// Values passed to LogonUser as Win32 logon types; only Interactive is used here.
    /// </summary>
    public enum LogonTypes : uint
    {
        Interactive = 2,
        Network = 3,
        Batch = 4,
        Service = 5,
        NetworkCleartext = 8,
        NewCredentials = 9
    }

    /// <summary>
    /// Default lets the system choose the logon provider.
    /// </summary>
    public enum LogonProviders : uint
    {
        Default = 0,
        WinNT35 = 1,
        WinNT40 = 2,
        WinNT50 = 3
    }

    #endregion
}
