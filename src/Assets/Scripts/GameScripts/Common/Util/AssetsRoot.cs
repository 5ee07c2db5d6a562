/*
 * Five AB_ entries, followed by AB_MAX, which equals their count, five.
 */
namespace cybeZo
{
    public enum AB_e
    {
        AB_shader,
        AB_behaviour,
        AB_configs,
        AB_LuaRoot,
        AB_UI,
        AB_MAX
    }
}
