/// <summary>
/// Holds string identifiers as constants: 65 are named for achievements and one,
/// leaderboard_global_leaderboard, for a leaderboard. Several achievements come in numbered tiers
/// ending _1, _2 and _3, and crown_achievement runs from 1 to 10 with each number as its own
/// constant. Each value is a compile-time const, so C# copies it into the code of every caller at
/// build time, and a changed value reaches a caller only after that caller is recompiled.
/// </summary>
public static class PlayServicesIds
    {
        public const string achievement_snuff_the_flame_1="PLACEHOLDER_achievement_snuff_the_flame_1";
        public const string achievement_snuff_the_flame_2="PLACEHOLDER_achievement_snuff_the_flame_2";
        public const string achievement_snuff_the_flame_3="PLACEHOLDER_achievement_snuff_the_flame_3";
        public const string achievement_still_the_winds_1="PLACEHOLDER_achievement_still_the_winds_1";
        public const string achievement_still_the_winds_2="PLACEHOLDER_achievement_still_the_winds_2";
        public const string achievement_still_the_winds_3="PLACEHOLDER_achievement_still_the_winds_3";
        public const string achievement_fight="PLACEHOLDER_achievement_fight";
        public const string achievement_hard_fight="PLACEHOLDER_achievement_hard_fight";
        public const string achievement_beginners_luck="PLACEHOLDER_achievement_beginners_luck";
        public const string achievement_fuskame="PLACEHOLDER_achievement_fuskame";
        public const string achievement_crown_achievement_6="PLACEHOLDER_achievement_crown_achievement_6";
        public const string achievement_crown_achievement_10="PLACEHOLDER_achievement_crown_achievement_10";
        public const string achievement_rohame="PLACEHOLDER_achievement_rohame";
        public const string achievement_halt_the_slide_1="PLACEHOLDER_achievement_halt_the_slide_1";
        public const string achievement_halt_the_slide_2="PLACEHOLDER_achievement_halt_the_slide_2";
        public const string achievement_halt_the_slide_3="PLACEHOLDER_achievement_halt_the_slide_3";
        public const string achievement_grounding_the_charge_3="PLACEHOLDER_achievement_grounding_the_charge_3";
        public const string achievement_crown_achievement_1="PLACEHOLDER_achievement_crown_achievement_1";
        public const string achievement_power_darklet="PLACEHOLDER_achievement_power_darklet";
        public const string achievement_poke="PLACEHOLDER_achievement_poke";
        public const string achievement_basic_darklet="PLACEHOLDER_achievement_basic_darklet";
        public const string achievement_level_up_up_up="PLACEHOLDER_achievement_level_up_up_up";
        public const string achievement_total_recall="PLACEHOLDER_achievement_total_recall";
        public const string achievement_crown_achievement_7="PLACEHOLDER_achievement_crown_achievement_7";
        public const string achievement_crown_achievement_8="PLACEHOLDER_achievement_crown_achievement_8";
        public const string achievement_crown_achievement_9="PLACEHOLDER_achievement_crown_achievement_9";
        public const string achievement_thaw_the_frost_2="PLACEHOLDER_achievement_thaw_the_frost_2";
        public const string achievement_thaw_the_frost_3="PLACEHOLDER_achievement_thaw_the_frost_3";
        public const string achievement_crown_achievement_3="PLACEHOLDER_achievement_crown_achievement_3";
        public const string achievement_crown_achievement_4="PLACEHOLDER_achievement_crown_achievement_4";
        public const string achievement_vision="PLACEHOLDER_achievement_vision";
        public const string achievement_war="PLACEHOLDER_achievement_war";
        public const string achievement_spin_attack="PLACEHOLDER_achievement_spin_attack";
        public const string achievement_crown_achievement_2="PLACEHOLDER_achievement_crown_achievement_2";
        public const string achievement_great_team="PLACEHOLDER_achievement_great_team";
        public const string achievement_grounding_the_charge_1="PLACEHOLDER_achievement_grounding_the_charge_1";
        public const string achievement_grounding_the_charge_2="PLACEHOLDER_achievement_grounding_the_charge_2";
        public const string achievement_level_up="PLACEHOLDER_achievement_level_up";
        public const string achievement_skirmish="PLACEHOLDER_achievement_skirmish";
        public const string achievement_combat="PLACEHOLDER_achievement_combat";
        public const string achievement_crown_achievement_5="PLACEHOLDER_achievement_crown_achievement_5";
        public const string achievement_battle="PLACEHOLDER_achievement_battle";
        public const string leaderboard_global_leaderboard="PLACEHOLDER_leaderboard_global_leaderboard";
        public const string achievement_power_darklets="PLACEHOLDER_achievement_power_darklets";
        public const string achievement_basic_darklets="PLACEHOLDER_achievement_basic_darklets";
        public const string achievement_thaw_the_frost_1="PLACEHOLDER_achievement_thaw_the_frost_1";
        public const string achievement_steady_the_shakes_1="PLACEHOLDER_achievement_steady_the_shakes_1";
        public const string achievement_steady_the_shakes_2="PLACEHOLDER_achievement_steady_the_shakes_2";
        public const string achievement_steady_the_shakes_3="PLACEHOLDER_achievement_steady_the_shakes_3";
        public const string achievement_daha="PLACEHOLDER_achievement_daha";
        public const string achievement_recall="PLACEHOLDER_achievement_recall";
        public const string achievement_excellent_skills="PLACEHOLDER_achievement_excellent_skills";
        public const string achievement_cool_the_heat_1="PLACEHOLDER_achievement_cool_the_heat_1";
        public const string achievement_cool_the_heat_2="PLACEHOLDER_achievement_cool_the_heat_2";
        public const string achievement_cool_the_heat_3="PLACEHOLDER_achievement_cool_the_heat_3";
        public const string achievement_engagement="PLACEHOLDER_achievement_engagement";
        public const string achievement_meet_your_maker_1="PLACEHOLDER_achievement_meet_your_maker_1";
        public const string achievement_meet_your_maker_2="PLACEHOLDER_achievement_meet_your_maker_2";
        public const string achievement_meet_your_maker_3="PLACEHOLDER_achievement_meet_your_maker_3";
        public const string achievement_calming_the_storm_1="PLACEHOLDER_achievement_calming_the_storm_1";
        public const string achievement_calming_the_storm_2="PLACEHOLDER_achievement_calming_the_storm_2";
        public const string achievement_calming_the_storm_3="PLACEHOLDER_achievement_calming_the_storm_3";
        public const string achievement_swing="PLACEHOLDER_achievement_swing";
        public const string achievement_mysterious_darklet="PLACEHOLDER_achievement_mysterious_darklet";
        public const string achievement_good_match="PLACEHOLDER_achievement_good_match";
        public const string achievement_darwining="PLACEHOLDER_achievement_darwining";
        public const string achievement_mysterious_darklets="PLACEHOLDER_achievement_mysterious_darklets";
    }
