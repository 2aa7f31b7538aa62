/// <summary>
/// Twelve achievement identifiers, with members named in snake case.
/// </summary>
public enum AchievementID
{
    a_short_story,
    just_a_flesh_wound,
    could_eat_a_horse,
    hoarder,
    back_to_nature,
    third_wheel,
    completionist,
    exterminator,
    creosote,
    ive_got_hands,
    redshirt,
    luddite
}
