public enum EReasone {
	placeholder = 0,
    cost = 1,
    fail = 2,
    success = 3,
    busy = 4,
    requirement = 5,
	full_health = 6,
	tutorial = 7,
	
	/// <summary>
	/// boost_type is 8.
	/// </summary>
	boost_type = 8, // to show me why you cant drink a boost
	boost_buy_and_use = 9, // to buy and use it, add "+"
	
	magic_type = 10,
}
