/*
 * Persists a single activation state as JSON in a save file named user_info. When the file is
 * first created, it writes a zero auth type and empty strings and flushes. getState reads the four
 * fields into a new CodeDRMState, and setState writes them back and flushes at once.
 */
using SelbeRio.Data;

namespace SelbeRio.Interface.DRM.Helpers
{
    public class CodeDRMStorage
    {
        private JSONSaveFile saveFile;
        
        public CodeDRMStorage()
        {
            this.saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, "user_info", true, false);
            if (saveFile.newSaveFile)
            {
                saveFile["AuthType"].AsInt = 0;
                saveFile["key"].Value = "";
                saveFile["id"] = "";
                saveFile["auth_code"].Value = "";
                saveFile.flush();
            }
        }

        public CodeDRMState getState()
        {
            var state = new CodeDRMState();
            // The stored integer is cast straight to CodeAuthType, so the saved number must match
            // one of the enum's values.
            state.authType = (CodeAuthType)saveFile["AuthType"].AsInt;
            state.key = saveFile["key"].Value;
            state.ID = saveFile["id"].Value;
            state.authCode = saveFile["auth_code"].Value;
            return state;
        }

        public void setState(CodeDRMState codeDRMState)
        {
            saveFile["AuthType"].AsInt = (int) codeDRMState.authType;
            saveFile["key"] = codeDRMState.key;
            saveFile["id"] = codeDRMState.ID;
            saveFile["auth_code"] = codeDRMState.authCode;
            saveFile.flush();
        }
    }
}
