/// <summary>
/// Progress of the side menu tutorial, on the TutorialProgress scale: it is the lobby-only last
/// step (Tutorial_Step4), so it is finished once the progress reaches TutorialProgress.Finish
/// (a skipped tutorial counts too).
/// </summary>
public enum SideMenuTutorialProgress
{
	Finished = (int)TutorialProgress.Finish,
}
