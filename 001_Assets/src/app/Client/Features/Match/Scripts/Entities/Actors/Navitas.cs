public enum Navitas
{
    Deadbolt = DefNavita.NavitaTypes.Deadbolt, Scourger = DefNavita.NavitaTypes.Scourger, Proliferator = DefNavita.NavitaTypes.Proliferator,
    Blockader = DefNavita.NavitaTypes.Blockader, Harvester = DefNavita.NavitaTypes.Harvester, Scrambler = DefNavita.NavitaTypes.Scrambler
}
