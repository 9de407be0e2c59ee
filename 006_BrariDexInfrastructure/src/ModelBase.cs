namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Base of the models behind the view models.
    /// </summary>
    public abstract class ModelBase
    {
    }
}
