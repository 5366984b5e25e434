/*
 * Describes a .NET or Mono runtime by type, version and display name, and finds which runtimes are
 * present. CurrentFramework builds the running runtime once and caches it. GetAvailableFrameworks
 * reads .NET versions from the Windows registry, and returns two fixed Mono entries when
 * IsMonoInstalled succeeds; AvailableFrameworks joins both lists. The private assign overloads are
 * the only setters, so callers see the properties as read-only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

namespace Dortetia.Pos.App.Util
{
    [Serializable]
    public class RuntimeFramework
    {
        #region Properties

        /// <summary>
        /// Gets the Runtime for this runtime.
        /// </summary>
        public RuntimeType Runtime
        {
            get { return runtime; }
        }
        /// <summary>
        /// One of three same-named setters, and the compiler picks one by argument type, so passing
        /// a string always changes the display name.
        /// </summary>
        private void assign(RuntimeType param) { runtime = param; }
        /// <summary>
        /// Gets the version of this runtime.
        /// </summary>
        public Version Version
        {
            get { return version; }
        }
        private void assign(Version param) { version = param; }
        /// <summary>
        /// Gets the display name for this framework
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
        }
        private void assign(string param) { displayName = param; }
        /// <summary>
        /// Construct from a runtime type and version
        /// </summary>
        public RuntimeFramework(RuntimeType runtime, Version version)
        {
            this.assign(runtime);
            this.assign(version);
            // The default name joins the runtime's ToString text and the version with a dash; for
            // example, a runtime printing as Net with version 2.0.50727 gives Net-2.0.50727.
            this.assign(runtime.ToString() + "-" + version.ToString());
        }

        private RuntimeType runtime;
        private Version version;
        private string displayName;


        #endregion

        /// <summary>
        /// Cache behind CurrentFramework, filled on the first read and reused after that.
        /// </summary>
        private static RuntimeFramework currentFramework;

        /// <summary>
        /// Gets a RuntimeFramework object representing the framework
        /// that is currently in use.
        /// </summary>
        public static RuntimeFramework CurrentFramework
        {
            get
            {
                if (currentFramework == null)
                {
                    // Mono.Runtime exists only under Mono, and passing false makes the lookup
                    // return null instead of throwing when it is absent.
                    Type monoRuntimeType = Type.GetType("Mono.Runtime", false);
                    currentFramework = new RuntimeFramework(
                        monoRuntimeType != null ? RuntimeType.Mono : RuntimeType.Net,
                        Environment.Version);
                    if (monoRuntimeType != null)
                    {
                        // On Mono, fetches a fuller name through reflection from the non-public
                        // static GetDisplayName. If that method is not found, the constructor's
                        // default name stays.
                        System.Reflection.MethodInfo getDisplayNameMethod =
                            monoRuntimeType.GetMethod("GetDisplayName",
                            System.Reflection.BindingFlags.Static |
                            System.Reflection.BindingFlags.NonPublic |
                            System.Reflection.BindingFlags.DeclaredOnly |
                            System.Reflection.BindingFlags.ExactBinding);
                        if (getDisplayNameMethod != null)
                            currentFramework.assign((string)getDisplayNameMethod.Invoke(null, new object[0]));
                    }
                }
                return currentFramework;
            }
        }

        /// <summary>
        /// Gets an array of all available frameworks
        /// </summary>
        public static RuntimeFramework[] AvailableFrameworks
        {
            get
            {
                // .NET entries come first and Mono entries second, and a new array is built on
                // every read.
                List<RuntimeFramework> frameworks = new List<RuntimeFramework>();

                foreach (RuntimeFramework framework in GetAvailableFrameworks(RuntimeType.Net))
                    frameworks.Add(framework);

                foreach (RuntimeFramework framework in GetAvailableFrameworks(RuntimeType.Mono))
                    frameworks.Add(framework);

                return frameworks.ToArray();
            }
        }
        public static bool IsMonoInstalled()
        {
            if (RuntimeFramework.CurrentFramework.Runtime == RuntimeType.Mono)
                return true;

            // Outside Windows NT there is no registry to check, so any Mono that is not the
            // current runtime reports false.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;

            RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Novell\\Mono");
            if (key == null)
                return false;

            // Mono counts as installed only when DefaultCLR holds a non-empty name and a subkey of
            // that name exists.
            string installDir = key.GetValue("DefaultCLR") as string;
            if (string.IsNullOrEmpty(installDir))
                return false;

            return key.OpenSubKey(installDir) != null;
        }
        /// <summary>
        /// Get an array of all available frameworks
        /// </summary>
        public static RuntimeFramework[] GetAvailableFrameworks(RuntimeType rt)
        {
            List<RuntimeFramework> frameworks = new List<RuntimeFramework>();

            // Any other type, Net on Unix, or Mono when it is not installed falls through both
            // branches and yields an empty array.
            if (rt == RuntimeType.Net && Environment.OSVersion.Platform != PlatformID.Unix)
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\.NETFramework");
                if (key != null)
                {
                    foreach (string name in key.GetSubKeyNames())
                    {
                        // Only subkeys shaped like v plus major.minor survive the check below. For
                        // example, v2.0 with a value named 50727 gives 2.0.50727, while v4.0.30319
                        // splits into three parts and is skipped.
                        if (name.StartsWith("v"))
                        {
                            foreach (string full in key.OpenSubKey(name).GetValueNames())
                            {
                                // Only plain numeric value names under a major.minor folder are
                                // build numbers; other value names are settings and are skipped.
                                int build;
                                if (name.Split('.').Length != 2 ||
                                    !int.TryParse(full, NumberStyles.None, CultureInfo.InvariantCulture, out build))
                                    continue;
                                // Substring(1) drops the leading v before the build number is
                                // appended.
                                frameworks.Add(new RuntimeFramework(rt, new Version(name.Substring(1) + '.' + full)));
                            }
                        }
                    }
                }
            }
            else if (rt == RuntimeType.Mono && IsMonoInstalled())
            {
                RuntimeFramework framework;

                // The Mono versions are fixed rather than read from the installation, and assign
                // with a string replaces the default name.
                framework = new RuntimeFramework(rt, new Version(1, 1, 4322));
                framework.assign("Mono-1.0");

                frameworks.Add(framework);


                framework = new RuntimeFramework(rt, new Version(2, 0, 50727));
                framework.assign("Mono-2.0");

                frameworks.Add(framework);
            }
            return frameworks.ToArray();
        }
        /// <summary>
        /// Return the DisplayName as a string.
        /// Useful in various string operations.
        /// </summary>
        public override string ToString()
        {
            // Returns the stored name, which may come from Mono's GetDisplayName, rather than a
            // rebuilt type-version string.
            return this.DisplayName;
        }
    }
}
