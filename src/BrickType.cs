public enum BrickType
{
    Normal,
    Bonus,
    Item
}
