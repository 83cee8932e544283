namespace ZALVAREN.Documentation.Contracts.Enums
{
    /// <summary>
    /// Kind of picture a picture generator is asked for; it tells the type of the data object.
    /// </summary>
    public enum PictureType
    {
        LIN,
        LinearisationCurve,
        ProtracLIN,
        DisplayAreasSettings,
        ptDisplayAreasPng,
        ECHO,
        Flume,
        Tank,
        TankSegment
    }
}
