/*
 * Reads, writes, deletes and tests string registry values by calling the Win32 registry functions
 * in advapi32 directly. Each public method maps the RegistryHive to a root handle through
 * HiveToPointer, opens or creates the subkey in the 32-bit registry view, does one operation on
 * the value, and closes the handle in a finally block. Strings are stored as UTF-16 bytes with a
 * trailing null character. Win32 errors become InvalidOperationException carrying the error code,
 * except in ExistsWithNonEmptyValue, which returns false instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SelbeRio.Data.Registry;

/// <summary>
/// Holds no instance state; each method opens and closes its own key handle, so no handle outlives
/// a call.
/// </summary>
public class RegistryHelper : IRegistryHelper
{
    private const int KEY_READ = 0x20019;
    private const int KEY_WRITE = 0x20006;
    private const int KEY_ALL_ACCESS = 0xF003F;
    private const int REG_OPTION_NON_VOLATILE = 0;
    private const int REG_SZ = 1;
    private const int ERROR_SUCCESS = 0;
    private const int ERROR_MORE_DATA = 234;
    /// <summary>
    /// This flag is combined into every access mask below so that, on 64-bit Windows, keys are
    /// opened in the 32-bit registry view whatever the bitness of this process.
    /// </summary>
    private const int KEY_WOW64_32KEY = 0x200;

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern int RegOpenKeyEx(
        UIntPtr hKey,
        string subKey,
        uint options,
        int samDesired,
        out IntPtr phkResult);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern int RegCreateKeyEx(
        UIntPtr hKey,
        string lpSubKey,
        int Reserved,
        string lpClass,
        int dwOptions,
        int samDesired,
        IntPtr lpSecurityAttributes,
        out IntPtr phkResult,
        out uint lpdwDisposition);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern int RegSetValueEx(
        IntPtr hKey,
        string lpValueName,
        int Reserved,
        uint dwType,
        byte[] lpData,
        int cbData);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern int RegQueryValueEx(
        IntPtr hKey,
        string lpValueName,
        int[] lpReserved,
        out uint lpType,
        byte[] lpData,
        ref uint lpcbData);

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern int RegCloseKey(IntPtr hKey);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern int RegDeleteValue(
        IntPtr hKey,
        string lpValueName);

    public bool WriteString(
        RegistryHive hive,
        string subKey,
        string valueName,
        string value)
    {
        // RegCreateKeyEx opens the subkey if it exists and creates it otherwise, so writing needs
        // no prior existence check; the disposition reporting which of the two happened is
        // discarded.
        int result = RegCreateKeyEx(
            HiveToPointer(hive),
            subKey,
            0,
            null!,
            REG_OPTION_NON_VOLATILE,
            KEY_WRITE | KEY_WOW64_32KEY,
            IntPtr.Zero,
            out IntPtr hKey,
            out _);
        // The handle is valid only after success, so this throw happens before the try block and
        // RegCloseKey is never called on an unopened handle.
        if (result != ERROR_SUCCESS)
            throw new InvalidOperationException($"Failed to open or create registry key. Win32 Error: {result}");
        try
        {
            // Appending char.MinValue stores the null terminator that REG_SZ data carries; for
            // "ab" the array is 6 bytes, and cbData counts bytes, not characters.
            byte[] data = Encoding.Unicode.GetBytes(value + char.MinValue);
            result = RegSetValueEx(hKey, valueName, 0, REG_SZ, data, data.Length);
            if (result != ERROR_SUCCESS)
                throw new InvalidOperationException($"Failed to write registry value. Win32 Error: {result}");
            return true;
        }
        finally
        {
            RegCloseKey(hKey);
        }
    }

    public string ReadString(
        RegistryHive hive,
        string subKey,
        string valueName)
    {
        int result = RegOpenKeyEx(
            HiveToPointer(hive),
            subKey,
            0,
            KEY_READ | KEY_WOW64_32KEY,
            out IntPtr hKey);
        if (result != ERROR_SUCCESS)
            throw new InvalidOperationException($"Failed to open registry key. Win32 Error: {result}");
        try
        {
            // dataLength is in/out: it gives the buffer size on the way in and receives the
            // value's byte size on the way out.
            uint dataLength = 1024;
            byte[] buffer = new byte[dataLength];
            result = RegQueryValueEx(hKey, valueName, null!, out uint type, buffer, ref dataLength);
            // A value larger than 1024 bytes fails with ERROR_MORE_DATA and leaves the required
            // size in dataLength, so a single retry with a buffer of exactly that size reads it.
            if (result == ERROR_MORE_DATA)
            {
                buffer = new byte[dataLength];
                result = RegQueryValueEx(hKey, valueName, null!, out type, buffer, ref dataLength);
            }
            if (result != ERROR_SUCCESS)
                throw new InvalidOperationException($"Failed to read registry value. Win32 Error: {result}");
            if (type != REG_SZ)
                throw new InvalidOperationException($"Unexpected registry value type: {type}. Expected REG_SZ ({REG_SZ}).");
            // Drops the last two bytes, which hold the UTF-16 terminator: "ab" comes back as 6
            // bytes, and the first 4 decode to "ab".
            return Encoding.Unicode.GetString(buffer, 0, (int)dataLength - 2);
        }
        finally
        {
            RegCloseKey(hKey);
        }
    }

    public bool DeleteValue(
        RegistryHive hive,
        string subKey,
        string valueName)
    {
        // Unlike WriteString, this does not create a missing key, so a missing key throws here.
        int result = RegOpenKeyEx(
            HiveToPointer(hive),
            subKey,
            0,
            KEY_ALL_ACCESS | KEY_WOW64_32KEY,
            out IntPtr hKey);
        if (result != ERROR_SUCCESS)
            throw new InvalidOperationException($"Failed to open registry key for deletion. Win32 Error: {result}");
        try
        {
            result = RegDeleteValue(hKey, valueName);
            if (result != ERROR_SUCCESS)
                throw new InvalidOperationException($"Failed to delete registry value. Win32 Error: {result}");
            // The method returns true or throws; a value that does not exist makes RegDeleteValue
            // fail, and that failure is raised as an exception.
            return true;
        }
        finally
        {
            RegCloseKey(hKey);
        }
    }
    /// <summary>
    /// Проверяет наличие значения в реестре и его непустоту.
    /// </summary>
    public bool ExistsWithNonEmptyValue(
        RegistryHive hive,
        string subKey,
        string valueName)
    {
        // From this point on, every failure returns false instead of throwing, including the
        // failure to open the key.
        int result = RegOpenKeyEx(
            HiveToPointer(hive),
            subKey,
            0,
            KEY_READ | KEY_WOW64_32KEY,
            out IntPtr hKey);
        if (result != ERROR_SUCCESS)
        {
            // Ключ не найден
            return false;
        }

        try
        {
            uint dataLength = 1024;
            byte[] buffer = new byte[dataLength];
            result = RegQueryValueEx(
                hKey,
                valueName,
                null!,
                out uint type,
                buffer,
                ref dataLength);
            if (result == ERROR_MORE_DATA)
            {
                buffer = new byte[dataLength];
                result = RegQueryValueEx(hKey, valueName, null!, out type, buffer, ref dataLength);
            }
            if (result != ERROR_SUCCESS)
            {
                // Значение не найдено
                return false;
            }

            if (type != REG_SZ)
            {
                // Неожиданный тип данных
                return false;
            }

            // The length minus 2 drops the null terminator, as in ReadString.
            string strValue = Encoding.Unicode.GetString(buffer, 0, (int)(dataLength - 2));
            // Проверка на непустоту после удаления пробелов
            return !string.IsNullOrWhiteSpace(strValue);
        }
        finally
        {
            RegCloseKey(hKey);
        }
    }

    /// <summary>
    /// Maps each enum member to the fixed predefined root-key handle for that hive; any other
    /// value, such as a cast integer, throws ArgumentOutOfRangeException before any registry call.
    /// </summary>
    private static UIntPtr HiveToPointer(RegistryHive Hive) =>
        Hive switch
        {
            RegistryHive.HKEY_LOCAL_MACHINE => new UIntPtr(0x80000002u),
            RegistryHive.HKEY_CURRENT_USER => new UIntPtr(0x80000001u),
            RegistryHive.HKEY_CLASSES_ROOT => new UIntPtr(0x80000000u),
            RegistryHive.HKEY_USERS => new UIntPtr(0x80000003u),
            RegistryHive.HKEY_CURRENT_CONFIG => new UIntPtr(0x80000005u),
            _ => throw new ArgumentOutOfRangeException(nameof(Hive), Hive, null),
        };
}
