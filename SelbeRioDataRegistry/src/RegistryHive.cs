/*
 * Lists the five root keys RegistryHelper can map to handles.
 */
namespace SelbeRio.Data.Registry;

public enum RegistryHive
{
    HKEY_LOCAL_MACHINE,
    HKEY_CURRENT_USER,
    HKEY_CLASSES_ROOT,
    HKEY_USERS,
    HKEY_CURRENT_CONFIG,
}
