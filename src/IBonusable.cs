/// <summary>
/// A pickup that gives its bonus to a character.
/// </summary>
public interface IBonusable
{
    void Activate(MainCharacter mainCharacter);
}
