/// <summary>
/// Gives a single Init entry point, implemented here by StartSceneController and ThreadScene.
/// </summary>
public interface IInitiable
{
    void Init();
}
