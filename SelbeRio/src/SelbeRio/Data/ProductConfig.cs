/*
 * Parses the config asset on the first getInstance() call and returns that same object afterwards.
 */
using UnityEngine;

namespace SelbeRio.Data
{
    /// <summary>
    /// The product's settings, read once from the shipped Resources/ProductConfig.json.
    /// </summary>
    public class ProductConfig
    {
        public string PACKAGE_NAME;
        public string SAVEFILE_FOLDER_NAME;

        private static ProductConfig instance;

        public static ProductConfig getInstance()
        {
            if (instance == null)
            {
                // JsonUtility fills the public fields by matching names; a field with no matching
                // key stays null.
                instance = JsonUtility.FromJson<ProductConfig>(Resources.Load<TextAsset>("ProductConfig").text);
            }
            return instance;
        }
    }
}
