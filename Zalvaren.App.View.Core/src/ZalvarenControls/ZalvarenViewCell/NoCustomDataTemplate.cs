namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    /// <summary>
    /// Custom template key for lists whose items use only the built-in DataTemplateTypes.
    /// </summary>
    public enum NoCustomDataTemplate
    {
    }
}
