/*
 * Entry point that hooks assembly resolution before starting the WPF App, so referenced libraries
 * can be loaded from resources embedded in this executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RENVEVAN {
    public class Program {
        [STAThread]
        public static void Main() {
            // Registered before App.Main so the hook is in place when the app first needs a
            // library.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnResolveAssembly);

            App.Main();
        }

        private static Assembly OnResolveAssembly( object sender, ResolveEventArgs args ) {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = new AssemblyName( args.Name );

            var path = assemblyName.Name + ".dll";

            var resourceNames = new List<string>( thisAssembly.GetManifestResourceNames() );
            // Takes the first embedded resource whose name ends in the requested simple name plus
            // ".dll"; if there is none, it returns null and normal load failure follows.
            var resourceName = resourceNames.Where( ern => ern.EndsWith( path ) ).FirstOrDefault();
            if ( String.IsNullOrWhiteSpace( resourceName ) ) { return null; }

            using ( Stream stream = thisAssembly.GetManifestResourceStream( resourceName ) ) {
                byte[] assemblyData = new byte[stream.Length];
                stream.Read( assemblyData, 0, assemblyData.Length );
                return Assembly.Load( assemblyData );
            }
        }
    }
}
