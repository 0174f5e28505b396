/*
 * Reads a remote machine's registry through one abstract key type with two backends: the .NET
 * remote registry API and WMI's StdRegProv class. RegKey.OpenKey tries the remote registry backend
 * first and, if that throws for any reason, retries through WMI, letting a WMI failure reach the
 * caller. Each key object stores its hive and path, and OpenSubkey builds a child of the same
 * backend by joining the paths. A WMI child reuses its parent's ManagementClass and view. The WMI
 * backend checks read access and caches value names with their types when a key is built, then
 * uses the cached type to pick which StdRegProv getter GetValue calls.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;

namespace PelriRia.ExchangeSearch.Common.RemoteRegistry
{
    /// <summary>
    /// Represents a key-level node in the registry. This is a simplified subset
    /// of Microsoft.Win32.RegistryKey. It provides methods to navigate the tree
    /// and get the names of values
    /// </summary>
    public abstract class RegKey
    {
        /// <summary>
        /// Hive and Path are set once, in the constructor. Path is relative to the hive and is
        /// passed unchanged to both backend APIs.
        /// </summary>
        protected Microsoft.Win32.RegistryHive Hive { get; private set; }
        public string Path { get; private set; }
        protected RegKey(Microsoft.Win32.RegistryHive hive, string path)
        {
            this.Hive = hive;
            this.Path = path;
        }
        /// <summary>
        /// Returns the names of all subkeys
        /// </summary>
        public abstract string[] GetSubkeyNames();
        /// <summary>
        /// Returns the names of all values in this key
        /// </summary>
        public abstract string[] GetValueNames();
        /// <summary>
        /// Opens the named subkey for reading
        /// </summary>
        public abstract RegKey OpenSubkey(string subkeyName);
        /// <summary>
        /// Gets the given value from the registry. Throws an exception if
        /// error. Returns null if not found.
        /// </summary>
        public abstract object GetValue(string valueName);

        /// <summary>
        /// Uses the default view. The fallback logic is in the four-argument overload.
        /// </summary>
        public static RegKey OpenKey(string machineName, Microsoft.Win32.RegistryHive hive, string path)
        {
            return OpenKey(machineName, hive, path, RegistryView.Default);
        }

        /// <summary>
        /// The remote registry attempt's exception is discarded, so callers never see why it
        /// failed. Only the WMI attempt's exception reaches the caller, and the bare throw rethrows
        /// it with its stack trace intact.
        /// </summary>
        public static RegKey OpenKey(string machineName, Microsoft.Win32.RegistryHive hive, string path, RegistryView view)
        {
                try
                {
                    return RegKeyRR.OpenKey(machineName, hive, path, view);
                }
                catch { }

                // Reached only when the remote registry attempt threw. That includes a missing
                // key, because RegKeyRR's constructor throws when it is given a null key.
                try
                {
                    return RegKeyWmi.OpenKey(machineName, hive, path, view);
                }
                catch
                {
                    throw;
                }
            
        }
    }

    /// <summary>
    /// Remote registry implementation using Microsoft.Win32.RegistryKey
    /// </summary>
    public sealed class RegKeyRR : RegKey
    {
        /// <summary>
        /// Non-null once construction succeeds. Every query below delegates straight to it.
        /// </summary>
        Microsoft.Win32.RegistryKey _key;

        public new static RegKey OpenKey(string machineName, Microsoft.Win32.RegistryHive hive, string path)
        {
            return OpenKey(machineName, hive, path, RegistryView.Default);
        }

        public new static RegKey OpenKey(string machineName, Microsoft.Win32.RegistryHive hive, string path, RegistryView view)
        {
            try
            {
                // OpenRemoteBaseKey needs the remote registry service on the target. Its
                // exceptions, and a key that does not exist, are what trigger the WMI fallback
                // in RegKey.OpenKey.
                Microsoft.Win32.RegistryView win32View = view == RegistryView.v32 ? Microsoft.Win32.RegistryView.Registry32
                    : view == RegistryView.v64 ? Microsoft.Win32.RegistryView.Registry64 : Microsoft.Win32.RegistryView.Default;
                Microsoft.Win32.RegistryKey key;
                // Disposing the base key at the end of this using block does not close the subkey,
                // because RegistryKey.OpenSubKey returns the subkey with its own handle.
                using (Microsoft.Win32.RegistryKey baseKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(hive, machineName, win32View))
                {
                    // OpenSubKey opens the key read-only and returns null when the path does not
                    // exist. The constructor turns that null into an exception.
                    key = baseKey.OpenSubKey(path);
                }
                return new RegKeyRR(hive, path, key);
            }
            catch
            {
                throw;
            }
        }

        private RegKeyRR(Microsoft.Win32.RegistryHive hive, string path, Microsoft.Win32.RegistryKey key)
            : base(hive, path)
        {
            this._key = key ?? throw new Exception(String.Format(
                "The key '{0}' ({1}) does not exist", path, hive));
        }

        public override string[] GetSubkeyNames()
        {
            return _key.GetSubKeyNames();
        }

        public override string[] GetValueNames()
        {
            return _key.GetValueNames();
        }

        public override object GetValue(string valueName)
        {
            return _key.GetValue(valueName);
        }

        public override RegKey OpenSubkey(string subkeyName)
        {
            // Path.Combine joins with a backslash on Windows, so "SOFTWARE" and "Vendor" give
            // "SOFTWARE\Vendor". A missing subkey throws through the constructor instead of
            // returning null.
            return new RegKeyRR(this.Hive, System.IO.Path.Combine(this.Path, subkeyName), _key.OpenSubKey(subkeyName));
        }
    }

    /// <summary>
    /// Remote registry implementation using WMI
    /// </summary>
    public sealed class RegKeyWmi : RegKey
    {
        /// <summary>
        /// These are the value type codes that EnumValues reports in its Types array. GetValue maps
        /// each of them to a StdRegProv getter.
        /// </summary>
        const int REG_SZ = 1;
        const int REG_EXPAND_SZ = 2;
        const int REG_BINARY = 3;
        const int REG_DWORD = 4;
        const int REG_MULTI_SZ = 7;

        /// <summary>
        /// The StdRegProv class bound to the remote scope. Every subkey opened from this key shares
        /// this same instance.
        /// </summary>
        ManagementClass _managementClass;

        /// <summary>
        /// Maps each value name in this key to its type code and is filled once, in the
        /// constructor. Values added on the remote machine afterwards are not seen by GetValueNames
        /// or GetValue.
        /// </summary>
        Dictionary<string, int> _valueNames = null;

        public RegistryView View { get; private set; }

        /// <summary>
        /// Construction makes two round trips to the remote machine: CheckAccess, then EnumValues.
        /// If either fails, the constructor throws, so a RegKeyWmi never exists for a key whose
        /// values could not be listed.
        /// </summary>
        private RegKeyWmi(ManagementClass mgmtClass, RegistryView view, Microsoft.Win32.RegistryHive hive, string path)
            : base(hive, path)
        {
            this._managementClass = mgmtClass;
            this.View = view;

            _valueNames = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);

            InvokeMethodOptions options = new InvokeMethodOptions();
            // __ProviderArchitecture selects the 32- or 64-bit registry view in the WMI provider,
            // and __RequiredArchitecture makes that choice mandatory. Default adds nothing and
            // leaves the provider's own view in place.
            switch (view)
            {
                case RegistryView.v32:
                    options.Context.Add("__ProviderArchitecture", 32);
                    options.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.v64:
                    options.Context.Add("__ProviderArchitecture", 64);
                    options.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.Default:
                    break;
            }

            // Check for access first
            ManagementBaseObject inputParam = _managementClass.GetMethodParameters("CheckAccess");
            inputParam["hDefKey"] = GetHiveNumeric(hive);
            inputParam["sSubKeyName"] = path;
            inputParam["uRequired"] = 1u; // KEY_QUERY_VALUE = 1

            ManagementBaseObject outParams = _managementClass.InvokeMethod(
                "CheckAccess",
                inputParam,
                options);

            // A nonzero ReturnValue is an error code from the provider and surfaces as a plain
            // Exception. A successful check that is not granted becomes
            // UnauthorizedAccessException instead.
            uint ret = Convert.ToUInt32(outParams["ReturnValue"]);
            if (ret != 0)
            {
                throw new Exception(String.Format(
                    "Error checking access to the {0}\\{1}, error {2}", hive, path, ret));
            }
            else
            {
                if (!Convert.ToBoolean(outParams["bGranted"]))
                {
                    throw new UnauthorizedAccessException(String.Format(
                        "Error reading key '{0}' ({1}). Not authorized to read/enumerate registry keys.", path, hive));
                }
            }

            string methodName = "EnumValues";
            ManagementBaseObject methodParameters = _managementClass.GetMethodParameters(methodName);

            methodParameters["hDefKey"] = GetHiveNumeric(hive);
            methodParameters["sSubKeyName"] = path;

            InvokeMethodOptions mparms = new InvokeMethodOptions();
            switch (view)
            {
                case RegistryView.v32:
                    mparms.Context.Add("__ProviderArchitecture", 32);
                    mparms.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.v64:
                    mparms.Context.Add("__ProviderArchitecture", 64);
                    mparms.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.Default:
                    break;
            }

            outParams = _managementClass.InvokeMethod(methodName, methodParameters, mparms);

            ret = Convert.ToUInt32(outParams["ReturnValue"]);
            if (ret == 0)
            {
                // sNames and Types are parallel arrays, so names[i] has type types[i]. A null
                // sNames leaves the cache empty. Dictionary.Add throws if two names compare equal
                // ignoring case.
                String[] names = (String[])outParams["sNames"];
                int[] types = (int[])outParams["Types"];

                if (names != null)
                {
                    for (int i = 0; i < names.Length; i++)
                    {
                        _valueNames.Add(names[i], types[i]);
                    }
                }
            }
            else
            {
                throw new Exception(String.Format(
                    "Error enumerating values of the key '{0}' (code {1})", path, ret));
            }
        }

        public new static RegKey OpenKey(string machineName, Microsoft.Win32.RegistryHive hive, string path)
        {
            return OpenKey(machineName, hive, path, RegistryView.Default);
        }

        public new static RegKey OpenKey(string machineName, Microsoft.Win32.RegistryHive hive, string path, RegistryView view)
        {
            // Packet-level authentication with impersonation runs the remote calls under the
            // caller's identity. Connect gives up after the 12-second timeout and throws if the
            // machine cannot be reached.
            ConnectionOptions options = new ConnectionOptions();
            options.Authentication = AuthenticationLevel.Packet;
            options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
            options.Timeout = new TimeSpan(0, 0, 0, 12); //12 Seconds

            // StdRegProv lives in the root\default namespace. machineName is placed into the path
            // unchanged.
            string scopePath = String.Format(@"\\{0}\root\default", machineName);
            ManagementScope scope = new ManagementScope(scopePath, options);
            scope.Connect();

            // Fetching the class definition is limited to 4 seconds, and amended qualifiers are
            // not requested.
            ManagementClass registry = new ManagementClass(
                scope,
                new ManagementPath("StdRegProv"),
                new System.Management.ObjectGetOptions(null,
                                                        new System.TimeSpan(0, 0, 4),
                                                        false)
                );

           
            return new RegKeyWmi(registry, view, hive, path);
        }

        /// <summary>
        /// Unlike value names, subkey names are fetched from the remote machine on every call. Any
        /// nonzero ReturnValue yields null rather than an exception, so callers must check for null
        /// before iterating.
        /// </summary>
        public override string[] GetSubkeyNames()
        {
            InvokeMethodOptions options = new InvokeMethodOptions();
            switch (View)
            {
                case RegistryView.v32:
                    options.Context.Add("__ProviderArchitecture", 32);
                    options.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.v64:
                    options.Context.Add("__ProviderArchitecture", 64);
                    options.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.Default:
                    break;
            }

            ManagementBaseObject inputParam = _managementClass.GetMethodParameters("EnumKey");

            inputParam["hDefKey"] = GetHiveNumeric(Hive);
            inputParam["sSubKeyName"] = Path;

            ManagementBaseObject outParams = _managementClass.InvokeMethod("EnumKey", inputParam, options);

            uint ret = Convert.ToUInt32(outParams["ReturnValue"]);
            if (ret == 0)
            {
                return (string[])outParams["sNames"];
            }

            return null;
        }

        public override string[] GetValueNames()
        {
            // Returns the names cached at construction, in dictionary order, without a remote
            // call.
            return _valueNames.Keys.ToArray();
        }

        public override object GetValue(string valueName)
        {
            // A null name and an empty name both mean the key's unnamed default value, which
            // EnumValues lists under the empty name. If the key has no default value, the method
            // returns null.
            if (valueName == "" || valueName == null)
            {
                valueName = "";

                if (!_valueNames.ContainsKey(""))
                {
                    return null;
                }                
            }
            int valueType = 0;

            // The lookup ignores case under the current culture, so "Version" finds a value cached
            // as "VERSION". A name that is not in the cache returns null without a remote call.
            if (!_valueNames.TryGetValue(valueName, out valueType))
            {
                return null;
            }

            string methodName = "";
            string outParam = "";

            // The cached type picks both the getter and the output field: binary and DWORD results
            // come back in uValue, and the three string kinds in sValue. Any other type code
            // throws rather than returning null.
            switch (valueType)
            {
                case REG_BINARY:
                    methodName = "GetBinaryValue";
                    outParam = "uValue";
                    break;
                case REG_DWORD:
                    methodName = "GetDWORDValue";
                    outParam = "uValue";
                    break;
                case REG_SZ:
                    methodName = "GetStringValue";
                    outParam = "sValue";
                    break;
                case REG_MULTI_SZ:
                    methodName = "GetMultiStringValue";
                    outParam = "sValue";
                    break;
                case REG_EXPAND_SZ:
                    methodName = "GetExpandedStringValue";
                    outParam = "sValue";
                    break;
                default:
                    throw new Exception(String.Format(
                        "Unknown value type, type = {0}, {1}\\{2}", valueType, Hive, Path));
            }

            InvokeMethodOptions options = new InvokeMethodOptions();
            switch (View)
            {
                case RegistryView.v32:
                    options.Context.Add("__ProviderArchitecture", 32);
                    options.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.v64:
                    options.Context.Add("__ProviderArchitecture", 64);
                    options.Context.Add("__RequiredArchitecture", true);
                    break;
                case RegistryView.Default:
                    break;
            }

            ManagementBaseObject inputParam = _managementClass.GetMethodParameters(methodName);

            inputParam["hDefKey"] = GetHiveNumeric(Hive);
            inputParam["sSubKeyName"] = Path;
            inputParam["sValueName"] = valueName;

            ManagementBaseObject outParams = _managementClass.InvokeMethod(methodName, inputParam, options);

            // A failing getter returns null rather than throwing, the same as a name that was
            // never cached. This covers, for example, a value deleted after the cache was filled.
            uint ret = Convert.ToUInt32(outParams["ReturnValue"]);
            if (ret != 0)
            {
                return null;
            }


            return outParams[outParam];
        }

        public override RegKey OpenSubkey(string subkeyName)
        {
            var subkeyPath = System.IO.Path.Combine(
           this.Path, subkeyName);

            // The child reuses this key's connection and view. Its constructor still repeats
            // CheckAccess and EnumValues for the new path, so opening a missing or unreadable
            // subkey throws here.
            return new RegKeyWmi(this._managementClass, this.View, this.Hive, subkeyPath);
        }

        /// <summary>
        /// These are the predefined HKEY handle values that StdRegProv expects: each hive's
        /// RegistryHive value read as uint. For example, unchecked((uint)RegistryHive.ClassesRoot)
        /// is 2147483648, which is 0x80000000 (HKEY_CLASSES_ROOT).
        /// Hives not listed, such as PerformanceData, throw ArgumentException.
        /// </summary>
        public static uint GetHiveNumeric(Microsoft.Win32.RegistryHive hive)
        {
            switch (hive)
            {
                case Microsoft.Win32.RegistryHive.ClassesRoot:
                    return unchecked((uint)RegistryHive.ClassesRoot);
                case Microsoft.Win32.RegistryHive.CurrentConfig:
                    return unchecked((uint)RegistryHive.CurrentConfig);
                case Microsoft.Win32.RegistryHive.CurrentUser:
                    return unchecked((uint)RegistryHive.CurrentUser);
                case Microsoft.Win32.RegistryHive.LocalMachine:
                    return unchecked((uint)RegistryHive.LocalMachine);
                case Microsoft.Win32.RegistryHive.Users:
                    return unchecked((uint)RegistryHive.Users);
                case Microsoft.Win32.RegistryHive.DynData:
                    return unchecked((uint)RegistryHive.DynData);
                default:
                    throw new ArgumentException();
            }
        }
    }
}
