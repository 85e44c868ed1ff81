/*
 * Names the two positions of a key-value pair, key at zero and value at one.
 */
namespace TradeObjTest
{
    public enum KeyValue
    {
        Key = 0,
        Value = 1,
    }
}
