// Each sign beats the one before it (mod 3): Paper beats Rock, Scissor beats Paper, Rock beats Scissor.
public enum RPS { Rock, Paper, Scissor }

// The letters of the enemy sequences in Resources/output, in the order of RPS.
#pragma warning disable CS8981 // the lower-case name is the one the scripts use
public enum rps { r, p, s }
