/* Stand-in for Windows' advapi32.dll: the registry calls SelbeRio.Data.Registry.RegistryHelper makes.
   A value is a file <SELBERIO_REGISTRY_DIR or $HOME/.selberio-registry>/<hive>/<subkey>/<value name>
   holding its type (4 bytes) and then its raw data; a key handle is the key's folder path. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_MORE_DATA 234

typedef uint16_t WCHAR;

static const char *hives[] = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS",
    "HKEY_PERFORMANCE_DATA", "HKEY_CURRENT_CONFIG" };

/* Appends UTF-16 s to p as UTF-8, with the registry's '\' as '/'. */
static void append(char *p, char *end, const WCHAR *s)
{
    for (; *s && p < end - 5; s++)
    {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c == '\\')
            *p++ = '/';
        else if (c < 0x80)
            *p++ = c;
        else if (c < 0x800)
        {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        }
        else if (c < 0x10000)
        {
            *p++ = 0xE0 | c >> 12;
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
        else
        {
            *p++ = 0xF0 | c >> 18;
            *p++ = 0x80 | (c >> 12 & 0x3F);
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
}

static void keyPath(char *path, uintptr_t hKey, const WCHAR *subKey)
{
    const char *dir = getenv("SELBERIO_REGISTRY_DIR");
    int n = dir ? snprintf(path, 4096, "%s/%s/", dir, hives[hKey - 0x80000000u])
                : snprintf(path, 4096, "%s/.selberio-registry/%s/", getenv("HOME"), hives[hKey - 0x80000000u]);
    append(path + n, path + 4096, subKey);
}

static void valuePath(char *path, const char *hKey, const WCHAR *valueName)
{
    int n = snprintf(path, 4096, "%s/", hKey);
    append(path + n, path + 4096, valueName);
}

int RegCreateKeyEx(uintptr_t hKey, const WCHAR *lpSubKey, int32_t reserved, const WCHAR *lpClass, int32_t dwOptions,
    int32_t samDesired, void *lpSecurityAttributes, char **phkResult, uint32_t *lpdwDisposition)
{
    char path[4096];
    keyPath(path, hKey, lpSubKey);
    for (char *p = strchr(path + 1, '/'); p; p = strchr(p + 1, '/'))
    {
        *p = 0;
        mkdir(path, 0700);
        *p = '/';
    }
    if (mkdir(path, 0700) == 0)
        *lpdwDisposition = 1;
    else if (errno == EEXIST)
        *lpdwDisposition = 2;
    else
        return ERROR_ACCESS_DENIED;
    *phkResult = strdup(path);
    return ERROR_SUCCESS;
}

int RegOpenKeyEx(uintptr_t hKey, const WCHAR *subKey, uint32_t options, int32_t samDesired, char **phkResult)
{
    char path[4096];
    struct stat st;
    keyPath(path, hKey, subKey);
    if (stat(path, &st) != 0 || !S_ISDIR(st.st_mode))
        return ERROR_FILE_NOT_FOUND;
    *phkResult = strdup(path);
    return ERROR_SUCCESS;
}

int RegSetValueEx(char *hKey, const WCHAR *lpValueName, int32_t reserved, uint32_t dwType, const uint8_t *lpData,
    int32_t cbData)
{
    char path[4096];
    valuePath(path, hKey, lpValueName);
    FILE *f = fopen(path, "wb");
    if (!f)
        return ERROR_ACCESS_DENIED;
    int ok = fwrite(&dwType, 4, 1, f) == 1 && fwrite(lpData, 1, cbData, f) == (size_t)cbData;
    return fclose(f) == 0 && ok ? ERROR_SUCCESS : ERROR_ACCESS_DENIED;
}

int RegQueryValueEx(char *hKey, const WCHAR *lpValueName, int32_t *lpReserved, uint32_t *lpType, uint8_t *lpData,
    uint32_t *lpcbData)
{
    char path[4096];
    struct stat st;
    valuePath(path, hKey, lpValueName);
    FILE *f = fopen(path, "rb");
    if (!f)
        return ERROR_FILE_NOT_FOUND;
    fstat(fileno(f), &st);
    fread(lpType, 4, 1, f);
    uint32_t size = st.st_size - 4;
    int result = size > *lpcbData ? ERROR_MORE_DATA : ERROR_SUCCESS;
    if (result == ERROR_SUCCESS)
        fread(lpData, 1, size, f);
    *lpcbData = size;
    fclose(f);
    return result;
}

int RegDeleteValue(char *hKey, const WCHAR *lpValueName)
{
    char path[4096];
    valuePath(path, hKey, lpValueName);
    if (unlink(path) == 0)
        return ERROR_SUCCESS;
    return errno == ENOENT ? ERROR_FILE_NOT_FOUND : ERROR_ACCESS_DENIED;
}

int RegCloseKey(char *hKey)
{
    free(hKey);
    return ERROR_SUCCESS;
}
