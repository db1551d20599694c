/*
 * Names two choices, unjoin or rejoin, with UnJoin as default zero.
 */
namespace WallCreateAndEdit.WallModule
{
    public enum JoinType
    {
        UnJoin,
        ReJoin
    }
}
