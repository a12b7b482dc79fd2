namespace GalbeMex.Toolbox.Desktop.Properties
{
    /// <summary>
    ///   A lokalizált karakterláncok lekérdezéséhez szükséges keresési, erősen kötött erőforrásosztály stb.
    /// </summary>
    // Ez egy StronglyTypedResourceBuilder által a ResGen vagy Visual Studio segítségével létrehozott
    // osztály. 
    // A tagok hozzáadásához vagy eltávolításához módosítsa a .ResX fájlt, majd futtassa újból az ResGen
    // parancsot a Visual Studio programból vagy a /str opcióval az msbuild programból.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }
        
        /// <summary>
        ///   Visszaadja a cache-elt ResourceManager példányt, amit ez az osztály használ.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GalbeMex.Toolbox.Desktop.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Felülírja a jelenlegi szál CurrentUICulture tulajdonságát az összes
        ///   erőforrás-hozzárendelési kereséshez, amely ezt a erősen kötött erőforrásosztályt használja.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Egy lokalizált System.Drawing.Bitmap típusú erőforrást keres.
        /// </summary>
        internal static System.Drawing.Bitmap install_48x48
        {
            get
            {
                object obj = ResourceManager.GetObject("install_48x48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Egy lokalizált System.Drawing.Bitmap típusú erőforrást keres.
        /// </summary>
        internal static System.Drawing.Bitmap settings_48x48
        {
            get
            {
                object obj = ResourceManager.GetObject("settings_48x48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Egy System.Drawing.Icon típusú lokalizált erőforrást keres.
        /// </summary>
        internal static System.Drawing.Icon Toolbox
        {
            get
            {
                object obj = ResourceManager.GetObject("Toolbox", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
