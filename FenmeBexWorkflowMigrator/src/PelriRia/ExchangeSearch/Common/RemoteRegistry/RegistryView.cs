namespace PelriRia.ExchangeSearch.Common.RemoteRegistry
{
    /// <summary>
    /// Provides registry views
    /// <see cref="T:Microsoft.Win32.RegistryView" />
    /// </summary>
    public enum RegistryView
    {
        /// <summary>
        /// Specifies that the Registry view should be determined based on the process.
        /// <see cref="F:Microsoft.Win32.RegistryView.Default" />
        /// </summary>
        Default = 0,

        /// <summary>
        /// Specifies that the 32-bit Registry view should be used on both 32-bit and 64-bit operating systems.
        ///<see cref="F:Microsoft.Win32.RegistryView.Registry32" />
        /// </summary>
        v32 = 1,

        /// <summary>
        /// Specifies that the 64-bit Registry view should be used on a 64-bit operating system.
        /// <see cref="F:Microsoft.Win32.RegistryView.Registry64" />
        /// </summary>
        v64 = 2,
    }
}
