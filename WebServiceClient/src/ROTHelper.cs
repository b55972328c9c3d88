/*
 * Publishes a COM object in the Windows Running Object Table and looks such objects up again.
 * RegisterObject gets the table from a bind context and names the entry with a "!"-delimited item
 * moniker built from the ProgID. It registers with keep-alive and returns an instance holding the
 * registration cookie. Dispose revokes that cookie through a freshly fetched table, so the entry
 * lasts until the instance is disposed. GetActiveObject walks the running monikers and returns the
 * first object whose display name contains the ProgID or its uppercase class ID. Each operation
 * releases the COM interfaces it obtained in a finally block.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace WebServiceClient
{
    /// <summary>
    /// Running Object Table (ROT) を介してオブジェクトを登録・取得するクラス。
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class ROTHelper : IDisposable
    {

        /// <summary>
        /// Guards Dispose so the cookie is revoked at most once per instance.
        /// </summary>
        private bool _isDisposed = false;

        /// <summary>
        /// Cookie returned by IRunningObjectTable.Register and later passed to Revoke; IsInvalid
        /// treats zero as no registration.
        /// </summary>
        private int _handle;

        #region ole32

        /// <summary>
        /// With the default PreserveSig, a failure comes back as the returned HRESULT rather than
        /// as a thrown exception.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CreateBindCtx")]
        private static extern int CreateBindCtx(uint reserved, out System.Runtime.InteropServices.ComTypes.IBindCtx ppbc);

        [DllImport("Ole32.Dll", EntryPoint = "CreateItemMoniker")]
        private static extern int CreateItemMoniker(
                                                        [param: MarshalAs(UnmanagedType.LPWStr)]string lpszDelim,
                                                        [param: MarshalAs(UnmanagedType.LPWStr)]string lpszItem,
                                                        out System.Runtime.InteropServices.ComTypes.IMoniker ppmk);


        /// <summary>
        /// ActiveX のプログラム ID からクラス ID を取得するのに使用します。
        /// </summary>
        /// <param name="progId"></param>
        /// <param name="clsid"></param>
        [DllImport("ole32.dll", EntryPoint = "CLSIDFromProgIDEx", PreserveSig = false)]
        private static extern void CLSIDFromProgIDEx([param: MarshalAs(UnmanagedType.LPWStr)]string progId, out Guid clsid);

        /// <summary>
        /// ActiveX のプログラム ID からクラス ID を取得するのに使用します。
        /// </summary>
        /// <param name="progId"></param>
        /// <param name="clsid"></param>
        [DllImport("ole32.dll", EntryPoint = "CLSIDFromProgID", PreserveSig = false)]
        private static extern void CLSIDFromProgID([param: MarshalAs(UnmanagedType.LPWStr)]string progId, out Guid clsid);
        
        #endregion

        // ROT 利用時等に利用されます。
        private ROTHelper(int handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// インスタンスを破棄します。
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                // The flag is set only after ReleaseHandle returns. If Revoke throws, a later
                // Dispose tries again.
                this.ReleaseHandle();
                _isDisposed = true;
            }
        }

        /// <summary>
        /// ハンドルの有効性を取得します。
        /// </summary>
        public bool IsInvalid
        {
            get { return 0 == _handle; }
        }

        /// <summary>
        /// Running Object Table に操作対象のプログラムを登録するのに使用します。
        /// </summary>
        /// <param name="activeX"></param>
        /// <returns></returns>
        public static ROTHelper RegisterObject(object activeX)
        {

            // Stays empty when the type carries no ProgIdAttribute. The loop stops at the first
            // one found.
            string progId = "";

            foreach (Attribute attribute in activeX.GetType().GetCustomAttributes(false))
            {
                if (attribute is ProgIdAttribute)
                {
                    progId = ((ProgIdAttribute)attribute).Value;
                    break;
                }
            }

            return RegisterObject(activeX, progId);
        }

        /// <summary>
        /// Running Object Table に操作対象のプログラムを登録するのに使用します。
        /// </summary>
        /// <param name="activeX"></param>
        /// <param name="progId"></param>
        /// <returns></returns>
        public static ROTHelper RegisterObject(object activeX, string progId)
        {

            ROTHelper rot = null;

            Guid classId = System.Runtime.InteropServices.Marshal.GenerateGuidForType(activeX.GetType());

            System.Runtime.InteropServices.ComTypes.IBindCtx bindCtx = null;
            System.Runtime.InteropServices.ComTypes.IRunningObjectTable runningTable = null;
            System.Runtime.InteropServices.ComTypes.IMoniker monikerForROT = null;

            // Marks the try/finally below as a constrained execution region, so the runtime
            // prepares the finally block ahead of time.
            RuntimeHelpers.PrepareConstrainedRegions(); //手動のリソース解放

            try
            {
                CreateBindCtx(0, out bindCtx);
                bindCtx.GetRunningObjectTable(out runningTable);
                // With "!" as the delimiter and ProgID "Foo.App", the moniker's display name
                // becomes "!Foo.App", the text GetActiveObject searches for.
                CreateItemMoniker("!", progId, out monikerForROT);
                // ROTFLAGS_REGISTRATIONKEEPSALIVE makes the table hold a strong reference, so
                // activeX stays alive until the cookie is revoked.
                int cookie = runningTable.Register(
                        (int)System.Runtime.InteropServices.ComTypes.ROTFLAGS.ROTFLAGS_REGISTRATIONKEEPSALIVE,
                        activeX,
                        monikerForROT);
                rot = new ROTHelper(cookie);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(bindCtx);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(runningTable);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(monikerForROT);
            }

            return rot;
        }

        /// <summary>
        /// Running Object Table から操作対象のプログラムを取得するのに使用します。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Object GetActiveObject(Type type)
        {
            string progId = GetProgId(type);
            return GetActiveObject(progId);
        }

        /// <summary>
        /// Running Object Table から操作対象のプログラムを取得するのに使用します。
        /// </summary>
        /// <param name="progId"></param>
        /// <returns></returns>
        public static Object GetActiveObject(string progId)
        {

            System.Runtime.InteropServices.ComTypes.IBindCtx bindCtx = null;
            System.Runtime.InteropServices.ComTypes.IRunningObjectTable runningTable = null;
            System.Runtime.InteropServices.ComTypes.IEnumMoniker monikerTable = null;
            // One slot, because each Next call asks for a single moniker.
            System.Runtime.InteropServices.ComTypes.IMoniker[] monikers = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
       
            try
            {
                //指定プログラムに対応したクラス ID を取得し、
                //ROT に登録されているチェックする方針にする
                string classId = ConvertProgIdToClassId(progId);

                CreateBindCtx(0, out bindCtx);
                bindCtx.GetRunningObjectTable(out runningTable);
                runningTable.EnumRunning(out monikerTable);
                // Starts the enumeration from the first table entry.
                monikerTable.Reset();
                // The loop ends as soon as Next returns anything other than S_OK, which includes
                // running out of entries.
                while (monikerTable.Next(1, monikers, IntPtr.Zero) == Win32Api.HRESULT.S_OK)
                {
                    string name;
                    // For the "!Foo.App" entry, IndexOf(progId) returns 1, which is not -1, so the
                    // entry matches.
                    monikers[0].GetDisplayName(bindCtx, null, out name);
                    // RegisterObject names the entry by the ProgID, so either name matches.
                    if (name.IndexOf(classId) != -1 || name.IndexOf(progId) != -1)
                    {
                        object activeObject;
                        runningTable.GetObject(monikers[0], out activeObject);
                        // The matched moniker is released before its object is returned.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(monikers[0]);
                        return activeObject;
                    }
                    // Each non-matching moniker is released before the slot is refilled on the
                    // next pass.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(monikers[0]);
                }

                // Reached when no entry's display name contains either string.
                return null;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(bindCtx);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(runningTable);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(monikerTable);
            }

        }

        /// <summary>
        /// Uses the same attribute scan as RegisterObject(object) and returns an empty string when
        /// the type has no ProgIdAttribute.
        /// </summary>
        private static string GetProgId(Type type)
        {

            string progId = "";

            foreach (Attribute attribute in type.GetCustomAttributes(false))
            {
                if (attribute is ProgIdAttribute)
                {
                    progId = ((ProgIdAttribute)attribute).Value;
                    break;
                }
            }

            return progId;
        }

	    private static string ConvertProgIdToClassId(string progId)
	    {
            Guid classId;
            // Tries CLSIDFromProgIDEx first and falls back to CLSIDFromProgID if that throws. If
            // both throw, the ProgID itself is returned, so GetActiveObject then checks the same
            // string twice.
            try
            {
                ROTHelper.CLSIDFromProgIDEx(progId, out classId);
            }
            catch
            {
                try
                {
                    ROTHelper.CLSIDFromProgID(progId, out classId);
                }
                catch
                {
                    return progId;
                }
            }
            // Guid.ToString() gives the dashed form without braces in lowercase hex. ToUpper
            // matters because the IndexOf search in GetActiveObject is case-sensitive.
            return classId.ToString().ToUpper();
	    }

        /// <summary>
        /// Fetches a new bind context and table instead of keeping the ones used at registration,
        /// which were released right after Register.
        /// </summary>
        private bool ReleaseHandle()
        {
            System.Runtime.InteropServices.ComTypes.IBindCtx bindCtx = null;
            System.Runtime.InteropServices.ComTypes.IRunningObjectTable runningTable = null;

            try
            {
                CreateBindCtx(0, out bindCtx);
                bindCtx.GetRunningObjectTable(out runningTable);
                runningTable.Revoke(_handle);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(bindCtx);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(runningTable);
            }

            // Always returns true, because a failing Revoke surfaces as an exception instead.
            return true;

        }

    }

}
