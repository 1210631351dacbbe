/// <summary>
/// Handler signature that takes a sender and the name of the property that changed.
/// </summary>
public delegate void MELNELINPropertyChanged(object sender, string propertyName);
