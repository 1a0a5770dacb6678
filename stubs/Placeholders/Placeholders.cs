// Placeholders for two asset-store packages that the game code only imports (using directives);
// nothing of theirs is called, so each namespace holds one empty type.
namespace Lean.Pool
{
    public static class Placeholder { }
}

namespace Cainos.PixelArtMonster_Dungeon
{
    public static class Placeholder { }
}
