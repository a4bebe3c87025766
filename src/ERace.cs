/// <summary>
/// human and hum both equal 1, so they are one value.
/// </summary>
public enum ERace {
	invalid = 0,
    human = 1,
    hum = 1,
    orc = 2,
    elf = 3,
    zombie = 4,
    boss = 5,
    count = 6
}
