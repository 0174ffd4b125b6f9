/*
 * Shared base for save-file IO: a crypto instance built from T, plus a check that contents parse
 * as JSON.
 */
using SimpleJSON;

namespace SelbeRio.Data.IO.Common
{
    public abstract class AbstractSaveFileIO<T> where T : ICrypto, new()
    {
        protected ICrypto crypto = new T();

        protected bool TryVerify(string contents)
		{
			try
			{
				JSON.Parse(contents);
				return true;
			}
			catch
			{
				return false;
			}
		}
    }
}
