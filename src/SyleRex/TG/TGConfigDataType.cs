/*
 * Config value kinds; unlike ConfigDataType, Text is zero here and Number is one.
 */
namespace SyleRex.TG
{


    public enum TGConfigDataType
    {
        Text = 0,
        Number = 1,
        Bool = 2,
        Binary = 3,
        Node = 4,
        PackageId = 5,
        ItemId = 6,
        FlowId = 7
    }
}
