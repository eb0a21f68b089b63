namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// What the loop setup grid's clipboard holds: nothing, a whole row, or one cell value.
    /// </summary>
    public enum CopyType
    {
        None,
        Row,
        Cell
    }
}
