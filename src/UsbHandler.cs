/*
 * Declares the device kinds, the upload progress callback type and a device-interface struct, and
 * wraps usbhandler.dll as static stdcall P/Invoke methods. FirmwareLibrary drives the erase,
 * upload, dump and product-id queries through these wrappers and treats a positive return from
 * them as failure.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Zalbeza
{
    /// <summary>
    /// FirmwareLibrary maps archive headers and USB product ids onto these values and compares them
    /// to catch a mismatched firmware file.
    /// </summary>
    public enum Device
    {
        NA,     // couldn't read device
        KT300,
        KT300W,
        KT300M
    }

    /// <summary>
    /// The native upload calls this with running and total counts; the delegate must stay
    /// referenced while native code may call it, which FirmwareLibrary does by keeping it in a
    /// field.
    /// </summary>
    public delegate void CallBackProgress(uint bytesSent, uint bytesTotal);

    /// <summary>
    /// Structs use sequential layout by default, so field order here is the order that would be
    /// marshaled.
    /// </summary>
    public struct DEV_BROADCAST_DEVICEINTERFACE
    {
        public int dbcc_size;
        public int dbcc_devicetype;
        public int dbcc_reserved;
        ///<summary>
        /// GUID for hardware device driver
        /// The GUIDs are under ddk directory
        /// Usbiodef.h has all the CCGP ones
        ///</summary>
        public System.Guid dbcc_classguid;

        public string dbcc_name;
    }

    /////wrapper for the usb handler dll functions
    class UsbHandler
    {
        //this is the dll path
        private const string LibPath = "\\usbhandler.dll";

        //############## KT300W and KT300M ##################################################################
        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern void Dll_Init(string sFileName, string sBackupPath);

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_ConnectToDevice(int uiDeviceNumber, int dev);

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_DumpDeviceData(string sDumpFileName);

        /// <summary>
        /// Receives the firmware file size in bytes, truncated to uint by the caller.
        /// </summary>
        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_EraseFirmware(uint eraseSize);

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_UploadFile(string sUploadFileName, CallBackProgress callback);

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_CompareFiles(string sFile1, string sFile2);

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_WriteLog(string logMsg);

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_CloseLog();

        //############## ALL #################################################################################
        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_GetProductId(StringBuilder bufName);

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern void Dll_UpgradeComplete(uint errorCode);

        /// <summary>
        /// EraseWorker polls this in a busy loop until it returns 0.
        /// </summary>
        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Dll_IsEraseComplete();

        [DllImport(LibPath, CallingConvention = CallingConvention.StdCall)]
        public static extern void Dll_testCallback(CallBackProgress callback);
    }
}
