/// <summary>
/// Tutorial steps are 0 to 3, then Finish is 4 and Tutorial_Skip is 5.
/// </summary>
public enum TutorialProgress
{
    Tutorial_Step1 = 0,
    Tutorial_Step2 = 1,
    Tutorial_Step3 = 2,
    Tutorial_Step4 = 3,
    Finish = 4,
    Tutorial_Skip = 5,
}
