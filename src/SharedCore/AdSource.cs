/*
 * Enumerates ad placements as lowercase identifiers, such as out_of_lives and map_offer.
 */
namespace SharedCore {
  public enum AdSource {
    default_placement,
    cherry_tree,
    level_start,
    level_pass_offer,
    treasure_hunt_dig,
    out_of_lives,
    map_offer,
    out_of_moves
  }
}
