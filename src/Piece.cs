/// <summary>
/// A piece whose meshes are kept in MeshPart entries that name it as their owner.
/// </summary>
class Piece
{
}
