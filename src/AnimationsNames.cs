/// <summary>
/// Holds the string names of the character animation clips as constants, so other code can refer to
/// each clip without repeating its literal; ANIMATIONS_NAMES gathers most of these names into one
/// array.
/// </summary>
public static class AnimationsNames
{
    public const string IDLE = "character_idle";
    public const string WATERING = "character_water";
    public const string STATIC = "character_static";
    public const string GROUND_HIT = "ground_hit";
    public const string TOUCH = "character_touch";
    public const string GROUND_HIT_END = "hit_animation_end";
    public const string READY_TO_EAT = "character_ready_to_eat";
    public const string EATING = "character_eating";
    public const string EATING_STATIC = "static_eating_animation";
    public const string READY_TO_EAT_STATIC = "static_ready_to_eat_animation";
    public const string VOMIT = "character_vomit";
    public const string DANGER = "character_danger";
    public const string BAD = "character_bad";
    public const string HAPPY = "character_happy";
    public const string SLEEP = "character_sleep";

    /// <summary>
    /// The array is static but not readonly, so any code can replace it or change its entries while
    /// the game runs.
    /// </summary>
    public static string[] ANIMATIONS_NAMES = { IDLE, READY_TO_EAT, EATING, TOUCH, STATIC,
        READY_TO_EAT_STATIC, EATING_STATIC, WATERING, VOMIT, DANGER, BAD, HAPPY, DANGER, GROUND_HIT, SLEEP };
}
