/*
 * Keys of server config entries, numbered 0 to 15. Price classes such as CancelFightTimerPrice
 * return one of them from their Price property.
 */
using UnityEngine;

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
