/// <summary>
/// The kinds of mission task; None is no kind.
/// </summary>
public enum TaskType
{
    None, Eat, KillPeacefulAnimal, KillPredator, KillBoss, SaveHuman, CompleteTrack
}
