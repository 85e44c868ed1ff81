using System;
using LitJson;

namespace XQTradeAPITest
{
    public class JsonUtil
    {
        /// <summary>
        /// Returns empty for a missing key, null input, or a value that is neither a string nor an
        /// object, so numbers, booleans and arrays read as empty.
        /// </summary>
        public static string GetJsonDataString(JsonData jsonData, string name)
        {
            string sData = string.Empty;

            JsonData jsonValue = GetJsonDataJData(jsonData, name);
            if (jsonValue != null)
            {
                if (jsonValue.IsString)
                {
                    sData = jsonValue.ToString();
                }
                else if (jsonValue.IsObject)
                {
                    sData = jsonValue.ToJson();
                }
            }

            return sData;
        }

        /// <summary>
        /// Returns null when the input is null, the key is absent, or the input is not a JSON
        /// object; that last case throws on ContainsKey and is caught.
        /// </summary>
        public static JsonData GetJsonDataJData(JsonData jsonData, string name)
        {
            JsonData jsonValue = null;

            try
            {
                if (jsonData != null)
                {
                    if (jsonData.ContainsKey(name) == true)
                    {
                        jsonValue = jsonData[name];
                    }
                }
            }
            catch (Exception)
            {
                //Suppress Exception
            }

            return jsonValue;
        }
    }
}
