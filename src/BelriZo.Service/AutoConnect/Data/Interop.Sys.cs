using System.Runtime.InteropServices;

namespace BelriZo.Service.AutoConnect.Data
{
    internal static class Interop
    {
        /// <summary>
        /// Flags are OR-ed into mode: S_IRUSR | S_IWUSR gives 0x180, octal 600, owner read and
        /// write only.
        /// </summary>
        internal static class Sys
        {
        
            // the following constants are position by [User, Group, Other]    
            public const int S_IRUSR = 0x100;       // Read permission,  Owner
            public const int S_IWUSR = 0x80;        // Write permission, Owner
            public const int S_IXUSR = 0x40;        // Execute/search permission, Owner
            public const int S_IRGRP = 0x20;        // Read permission, Group
            public const int S_IWGRP = 0x10;        // Write permission, Group
            public const int S_IXGRP = 0x8;         // Execute/search permission, Group
            public const int S_IROTH = 0x4;         // Read permission, Other
            public const int S_IWOTH = 0x2;         // Write permission, Other
            public const int S_IXOTH = 0x1;         // Execute/search permission, Other
            
            /// <summary>
            /// Returns 0 on success and -1 on failure; SetLastError keeps errno readable through
            /// Marshal.GetLastPInvokeError.
            /// </summary>
            [DllImport("libc", EntryPoint = "chmod", SetLastError = true)]
            public static extern int chmod(string pathname, int mode);            
        }
    }
}
