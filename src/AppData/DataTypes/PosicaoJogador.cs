/*
 * Lists player field positions, with None as the last member.
 */
namespace AppData.DataTypes {
    public enum PosicaoJogador {
        Goleiro,
        Zagueiro,
        LateralDireito,
        LateralEsquerdo,
        Lateral,
        MeioDeCampo,
        Atacante,
        None
    }
}
