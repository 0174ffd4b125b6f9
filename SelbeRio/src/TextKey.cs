/// <summary>
/// Text identifiers; TextProvider looks each name up verbatim in texts.json.
/// </summary>
public enum TextKey
{
    LEVEL1_ENEMY_TEXT
}
