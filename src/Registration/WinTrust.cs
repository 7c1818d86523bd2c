/*
 * Checks that the running assembly carries a valid Authenticode signature and that its signer
 * matches an expected value. CheckTrust waits five minutes, then calls VerifyEmbeddedSignature,
 * which passes a marshaled WinTrustData describing the file to WinVerifyTrust. If that succeeds,
 * it runs the signing certificate's subject through Encrypt and compares the result with the
 * stored subject string. The outcome goes into a static flag read through IsTrusted.
 */
namespace DynDNSService.Library.Registration {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading;

    internal sealed class WinTrust {

        #region Fields

        /// <summary>
        /// Starts true, so IsTrusted returns true until CheckTrust has finished, and stays true if
        /// the assembly reference is null.
        /// </summary>
        private static bool istrusted = true;
        private static string subject = "xOHtW3FqoowMyuUSTsIsccKrGmzLIwTgYIeLwIqpod2HBxLpaf0xnoAql4Eol2UE5Avx+mBliKegtXaa+l6ReYkTlAh7O+F2BclfG5kvvB7ejj1+w8086MDAIlF82jK2IaQXkJg5MTRZBT3L5JuqC1SCFHtOYRB9sD7fIjb21QQgvOrbx4CsFAjMNs5RMkbaY+Ui7TEdbCr4gMj2hLz10Q==";
        private static string key = "<ENCRYPTION_KEY>";
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid(
            "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");

        #endregion Fields

        #region Methods

        internal static void CheckTrust() {
            try {
                // 300000 ms is five minutes; the calling thread blocks that long before any check
                // begins.
                Thread.Sleep(300000);
                Assembly assembly = Assembly.GetExecutingAssembly();
                if (assembly != null) {
                    if (VerifyEmbeddedSignature(assembly.Location, WINTRUST_ACTION_GENERIC_VERIFY_V2)) {
                        X509Certificate2 c1 = new X509Certificate2(X509Certificate.CreateFromSignedFile(assembly.Location));
                        // The certificate is read only after the signature verified, and the
                        // comparison is between Base64 cipher texts, never plain subjects.
                        istrusted = (Encrypt(c1.Subject) == subject);
                    } else {
                        istrusted = false;
                    }
                }
            } catch (ThreadAbortException) {
            } catch {
                // Any exception other than a thread abort sets the flag to false; an abort leaves
                // the earlier value.
                istrusted = false;
            }
        }

        /// <summary>
        /// The AES key is the MD5 hash of key's UTF-8 bytes, 16 bytes and so 128 bits. The UTF-8
        /// message is encrypted in ECB mode with PKCS7 padding and returned as Base64. Equal input
        /// always yields equal output, which the comparison in CheckTrust needs.
        /// </summary>
        private static string Encrypt(string message) {
            UTF8Encoding utf8 = new UTF8Encoding();
            ICryptoTransform enc = null;
            byte[] bytes = null;
            try {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                    using (AesCryptoServiceProvider alg = new AesCryptoServiceProvider()) {
                        byte[] hash = md5.ComputeHash(utf8.GetBytes(key));
                        alg.Key = hash;
                        alg.Mode = CipherMode.ECB;
                        alg.Padding = PaddingMode.PKCS7;
                        byte[] content = utf8.GetBytes(message);
                        enc = alg.CreateEncryptor();
                        // PKCS7 pads to whole 16-byte blocks: a 20-byte subject gives 32 cipher
                        // bytes, which become 44 Base64 characters.
                        bytes = enc.TransformFinalBlock(content, 0, content.Length);
                    }
            } finally {
                // Disposed in the outer finally so the encryptor is released even if
                // TransformFinalBlock throws.
                if (enc != null) {
                    enc.Dispose();
                }
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// WinTrustData is a class, so it is passed to the native call as a pointer to its
        /// marshaled layout.
        /// </summary>
        [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WinVerifyTrustResult WinVerifyTrust(
            [In()] IntPtr hwnd,
            [In(), MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
            [In()] WinTrustData pWVTData);

        private static bool VerifyEmbeddedSignature(string fileName, Guid guidAction) {
            WinTrustData wData = new WinTrustData(fileName, WinTrustDataRevocationChecks.WholeChain);
            try {
                // The window handle passed is -1; only a result equal to Success returns true, and
                // any other code returns false.
                return (WinVerifyTrust(INVALID_HANDLE_VALUE, guidAction, wData) == WinVerifyTrustResult.Success);
            } finally {
                // The second call, with StateAction set to Close, releases state kept by the
                // verify call; being in finally, it runs even if the first call threw.
                wData.StateAction = WinTrustDataStateAction.Close;
                WinVerifyTrust(IntPtr.Zero, guidAction, wData);
            }
        }

        #endregion Methods

        #region Properties

        internal static bool IsTrusted { get { return istrusted; } }

        #endregion Properties

        #region Nested Types

        /// <summary>
        /// Mirrors the native file-info structure, so field order and types must stay as they are;
        /// StructSize is measured from this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustFileInfo {
            uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));

            [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
            IntPtr pszFilePath;

            IntPtr hFile = IntPtr.Zero;
            IntPtr pgKnownSubject = IntPtr.Zero;

            public WinTrustFileInfo(string _filePath) {
                // The path is copied into unmanaged memory that this object's finalizer frees.
                this.pszFilePath = Marshal.StringToCoTaskMemAuto(_filePath);
            }

            ~WinTrustFileInfo() {
                Marshal.FreeCoTaskMem(this.pszFilePath);
            }
        }

        /// <summary>
        /// Mirrors the native trust-data structure field by field; reordering or retyping a field
        /// changes the layout WinVerifyTrust reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustData {
            uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
            IntPtr PolicyCallbackData = IntPtr.Zero;
            IntPtr SIPClientData = IntPtr.Zero;
            WinTrustDataUIChoice UIChoice = WinTrustDataUIChoice.None;
            WinTrustDataRevocationChecks RevocationChecks = WinTrustDataRevocationChecks.WholeChain;
            WinTrustDataChoice UnionChoice = WinTrustDataChoice.File;

            [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
            IntPtr FileInfoPtr;

            /// <summary>
            /// Starts as Verify and is public so VerifyEmbeddedSignature can switch it to Close for
            /// the release call.
            /// </summary>
            public WinTrustDataStateAction StateAction = WinTrustDataStateAction.Verify;
            IntPtr StateData = IntPtr.Zero;

            [MarshalAs(UnmanagedType.LPWStr)]
            string URLReference;

            WinTrustDataProvFlags ProvFlags = WinTrustDataProvFlags.SaferFlag;
            WinTrustDataUIContext UIContext;

            public WinTrustData(string _fileName, WinTrustDataRevocationChecks revocationChecks) {
                this.RevocationChecks = revocationChecks;
                WinTrustFileInfo wtfiData = new WinTrustFileInfo(_fileName);
                // The file-info object is copied into a separately allocated unmanaged block whose
                // address goes into FileInfoPtr; this class's finalizer frees that block.
                this.FileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
                Marshal.StructureToPtr(wtfiData, this.FileInfoPtr, false);
            }

            ~WinTrustData() {
                Marshal.FreeCoTaskMem(this.FileInfoPtr);
            }
        }

        private enum WinTrustDataChoice : uint {
            File = 1,
            Catalog = 2,
            Blob = 3,
            Signer = 4,
            Certificate = 5,
        }

        [Flags]
        private enum WinTrustDataProvFlags : uint {
            UseIe4TrustFlag = 0x00000001,
            NoIe4ChainFlag = 0x00000002,
            NoPolicyUsageFlag = 0x00000004,
            RevocationCheckNone = 0x00000010,
            RevocationCheckEndCert = 0x00000020,
            RevocationCheckChain = 0x00000040,
            RevocationCheckChainExcludeRoot = 0x00000080,
            SaferFlag = 0x00000100,
            HashOnlyFlag = 0x00000200,
            UseDefaultOsverCheck = 0x00000400,
            LifetimeSigningFlag = 0x00000800,
            CacheOnlyUrlRetrieval = 0x00001000,
        }

        private enum WinTrustDataRevocationChecks : uint {
            None,
            WholeChain,
        }

        private enum WinTrustDataStateAction : uint {
            Ignore,
            Verify,
            Close,
            AutoCache,
            AutoCacheFlush
        }

        private enum WinTrustDataUIChoice : uint {
            All = 1,
            None,
            NoBad,
            NoGood,
        }

        private enum WinTrustDataUIContext : uint {
            Execute,
            Install,
        }

        /// <summary>
        /// Only Success is ever compared against; every other code counts as a failed verification.
        /// </summary>
        private enum WinVerifyTrustResult : uint {
            Success = 0,
            ProviderUnknown = 0x800B0001,
            ActionUnknown = 0x800B0002,
            SubjectFormUnknown = 0x800B0003,
        }

        #endregion Nested Types
    }
}
