/// <summary>
/// A check for whether a migration is available, and the call that migrates.
/// </summary>
public interface IMigratable
{
    bool IsMigrationAvailable();
    void Migrate();
}
