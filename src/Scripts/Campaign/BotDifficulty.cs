//cast to the bot skill level 0..2 of GameSetupScript.SetSkillValue
public enum BotDifficulty
{
    Easy,
    Medium,
    Hard
}
