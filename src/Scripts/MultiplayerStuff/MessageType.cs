//kind of a message shown to a player; Generic is the default message (its value 0 is PlayerMessageScript.SendMessageToPlayer's default font size)
public enum MessageType
{
    Generic
}
