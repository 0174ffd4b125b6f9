/*
 * Declares reading, writing and deleting a string registry value, addressed by root key, subkey
 * path and value name.
 */
namespace SelbeRio.Data.Registry;

public interface IRegistryHelper
{
    bool WriteString(RegistryHive hive, string subKey, string valueName, string value);

    string ReadString(RegistryHive hive, string subKey, string valueName);

    bool DeleteValue(RegistryHive hive, string subKey, string valueName);

    bool ExistsWithNonEmptyValue(RegistryHive hive, string subKey, string valueName);
}
