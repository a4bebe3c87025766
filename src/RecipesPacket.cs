/// <summary>
/// Asks kettle/recipes/ for the recipes, current_user and user models.
/// </summary>
internal class RecipesPacket : Packet
{
	internal RecipesPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "kettle/recipes/";
	}

	internal override string GetModelName()
	{
		return "recipes;current_user;user";
	}
}
