using UnityEngine;
/// <summary>
/// Where the data came from; 0 means unset.
/// </summary>
internal enum InitSource : int {
    invalid = 0,
    load = 1,
    init = 2,
    web = 3
}
/// <summary>
/// count (10) is the number of categories and can be used to size arrays.
/// </summary>
internal enum ItemCategory : int {
    weapon = 0,
    outfit = 1,
    magic = 2,
    boost = 3,
    ingredient = 4,
    discounts = 5,
    essence = 6,
    gift = 7,
    special_boost = 8,
    rare = 9,
    count = 10
}
internal enum UseMode : int {
    invalid = 0,
    use = 1,
    buyanduse = 2
}
/// <summary>
/// Keys for values read from configuration; the indices 0 to 15 are positional.
/// </summary>
internal enum ConfigKey : int {
    cancel_fight_timer = 0,
    skip_quest_timer = 1,
    shrooms_cave_instances = 2,
    change_skin_price = 3,
    guard_reward_per_unit = 4,
    shop_new_items_price = 5,
    guard_resume_price = 6,
    money2_bonus_packs = 7,
    rate_for_one_dollar = 8,
    dealer_dollar_to_arm = 9,
    dealer_dollar_to_ok = 10,
    SearchOpponent = 11,
    money2_bonus_packs_first_pay = 12,
    magic_books = 13,
    predication_price = 14,
    guild_create_price = 15
}
/// <summary>
/// Filter used when buying.
/// </summary>
internal enum BuyFilter : int {
    old = 0,
    buy = 1,
    all = 2,
    applied = 3
}
