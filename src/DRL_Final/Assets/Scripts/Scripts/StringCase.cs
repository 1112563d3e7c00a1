//case of a message text; AsOverriden keeps the text as given (its value 0 is PlayerMessageScript.SendMessageToPlayer's default message timeline)
public enum StringCase
{
    AsOverriden
}
