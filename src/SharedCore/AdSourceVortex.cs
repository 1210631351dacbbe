/*
 * Enumerates a second placement set that adds event reward entries and drops treasure_hunt_dig.
 */
namespace SharedCore {
  public enum AdSourceVortex {
    default_placement,
    cherry_tree,
    level_start,
    level_pass_offer,
    out_of_lives,
    additional_pef_reward,
    bonus_game_event_reward,
    map_offer,
    out_of_moves
  }
}
