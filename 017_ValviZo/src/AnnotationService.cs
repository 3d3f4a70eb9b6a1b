using ValviZo;

/// <summary>
/// Has no members of its own. It only inherits ViewModelBase behaviour.
/// </summary>
public sealed class AnnotationService : ViewModelBase
{
}
