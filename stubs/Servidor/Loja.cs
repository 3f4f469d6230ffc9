// Stand-in for the game's web service (the game server stand-in): the in-memory store, loaded from dados.json; every endpoint reads and writes it.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Servidor;

public class Loja {
    public class Time { public int Id; public string Nome; }
    public class PontosTime { public int IdTime; public int Ano; public List<int> Meses = new(); }
    public class Usuario {
        public int Id, IdTime, IdVideo, PontosExtras;
        public string Nome, Email = "", Senha = "", IdFacebook = "", Token, EmailSecundario = "", CodigoConvite, ConvidadoPor = "";
        public bool AceitouTermos, PushPartida = true, PushPromocao = true, PushLiga = true;
        public List<int> Times = new();
        public List<PontosTime> Pontos = new();
        // Written by the endpoints.
        public string IdOneSignal, TokenFacebook, VersaoApp, TipoCelular, VersaoAndroid, CodigoRecuperacao;
        public bool CodigoVerificado;
        public double? Latitude, Longitude;
        public List<int> MensagensLidas = new(), PromocoesVistas = new(), ConvitesVistos = new();
    }
    public class Jogador { public int Id, IdTime; public string Nome, Posicao, Foto; public bool Ativo = true; }
    public class Partida {
        public int Id, IdTime, GolsFavor, GolsContra, Status;
        public string Adversario, Competicao, Estadio, Quando;
        public bool Mandante;
        public List<int> Escalacao = new(), Goleadores = new();
        [JsonIgnore] public DateTime Data;
    }
    public class Aposta {
        public int Id, IdUser, IdPartida, GolsFavor, GolsContra, PontosPlacar, PontosEscalacao, PontosGols;
        public List<int> Escalacao = new(), Goleadores = new();
    }
    public class Liga { public int Id, IdTime, IdDono; public string Nome; public List<int> Membros = new(), Convidados = new(); }
    public class Requisito { public int Id; public string Descricao; public bool CheckIn; }
    public class Promocao {
        public int Id, IdTime, IdBar;
        public string NomeBar, Titulo, Endereco, Descricao, Adversario, Foto, Inicio, Fim;
        public bool Mandante;
        public double Latitude, Longitude;
        public List<Requisito> Requisitos = new();
        [JsonIgnore] public DateTime DataInicio, DataFim;
    }
    // Status of a requirement for a user: 0 none, 1 reached (a check-in: the user is at the bar), 2 done.
    public class StatusRequisito { public int IdUser, IdRequisito, Status; }
    public class Noticia { public int Id, IdTime, Tipo, Alvo; public string Titulo, Descricao = "", Tela, Url = "", Imagem = ""; }
    public class Mensagem { public int Id, IdTime, IdUser; public string Quando, Assunto, Remetente, Texto; [JsonIgnore] public DateTime Data; }
    public class Post { public int IdTime; public string Quando, Texto, Foto; [JsonIgnore] public DateTime Data; }
    public class Propaganda { public int Id, IdTime; public string Img, Url; }
    public class VideoInfo { public int Id, IdTime; public string Nome; }
    public class Registro { public int IdUser; public string Tipo, Dado1, Dado2; }
    public class Extras { public int Quantidade, IdTime, PrimeiroId = 101; }

    public string VersaoMinima = "2.1", UrlAtualizacao = "", Termos, Regras;
    public bool Manutencao;
    public int VersaoRegras, MaxLigas, MaxUsuariosLigas;
    public Extras UsuariosExtras;
    public List<Time> Times = new();
    public List<Usuario> Usuarios = new();
    public List<Jogador> Jogadores = new();
    public List<Partida> Partidas = new();
    public List<Aposta> Apostas = new();
    public List<Liga> Ligas = new();
    public List<Promocao> Promocoes = new();
    public List<StatusRequisito> StatusRequisitos = new();
    public List<Noticia> Noticias = new();
    public List<Mensagem> Mensagens = new();
    public List<Post> Feed = new();
    public List<Propaganda> Propagandas = new();
    public List<VideoInfo> Videos = new();
    // Written by the endpoints.
    public List<Registro> Logs = new();
    public string UltimoIdOneSignal;

    static readonly JsonSerializerOptions Opcoes = new() {
        IncludeFields = true, PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true
    };

    public static Loja Carregar(string caminho) {
        Loja l = JsonSerializer.Deserialize<Loja>(File.ReadAllText(caminho), Opcoes);
        l.GerarExtras();
        foreach (Usuario u in l.Usuarios) {
            if (string.IsNullOrEmpty(u.Token)) u.Token = "token-" + u.Id;
            if (string.IsNullOrEmpty(u.CodigoConvite)) u.CodigoConvite = "MT" + u.Id.ToString("000");
        }
        foreach (Partida p in l.Partidas) p.Data = Relativa(p.Quando);
        foreach (Promocao p in l.Promocoes) { p.DataInicio = Relativa(p.Inicio); p.DataFim = Relativa(p.Fim); }
        foreach (Mensagem m in l.Mensagens) m.Data = Relativa(m.Quando);
        foreach (Post p in l.Feed) p.Data = Relativa(p.Quando);
        return l;
    }

    // "-3 21:30" = three days before today at 21:30, so dates stay relative to the start.
    public static DateTime Relativa(string quando) {
        string[] s = (quando ?? "0 00:00").Trim().Split(' ');
        return DateTime.Today.AddDays(int.Parse(s[0], CultureInfo.InvariantCulture))
            + (s.Length > 1 ? TimeSpan.Parse(s[1], CultureInfo.InvariantCulture) : TimeSpan.Zero);
    }

    // Extra ranking users made from a count: names, points and some Facebook ids follow from the index.
    void GerarExtras() {
        if (UsuariosExtras == null) return;
        string[] nomes = { "Ana", "Bruno", "Carla", "Diego", "Elisa", "Fábio", "Gabi", "Hugo", "Iara", "Jonas", "Karen", "Lucas" };
        string[] sobrenomes = { "Silva", "Souza", "Costa", "Lima", "Rocha", "Alves" };
        for (int i = 0; i < UsuariosExtras.Quantidade; i++) {
            int id = UsuariosExtras.PrimeiroId + i;
            var u = new Usuario {
                Id = id, Nome = nomes[i % nomes.Length] + " " + sobrenomes[i / nomes.Length % sobrenomes.Length],
                Email = "extra" + id + "@example.com", Senha = "senha123", AceitouTermos = true,
                IdTime = UsuariosExtras.IdTime, IdFacebook = i % 4 == 0 ? "20000000" + id : ""
            };
            u.Times.Add(UsuariosExtras.IdTime);
            u.Pontos.Add(new PontosTime { IdTime = UsuariosExtras.IdTime, Ano = 40 + (i * 37) % 180, Meses = { (i * 13) % 45, (i * 7) % 50, (i * 11) % 40 } });
            Usuarios.Add(u);
        }
    }

    public Usuario PorToken(string token) => string.IsNullOrEmpty(token) ? null : Usuarios.Find(u => u.Token == token);
    public Usuario PorId(int id) => Usuarios.Find(u => u.Id == id);
    public Usuario PorEmail(string email) => string.IsNullOrWhiteSpace(email) ? null
        : Usuarios.Find(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
    public Usuario PorFacebook(string id) => string.IsNullOrEmpty(id) ? null : Usuarios.Find(u => u.IdFacebook == id);
    public Time TimePorId(int id) => Times.Find(t => t.Id == id);
    public Liga LigaPorId(int id) => Ligas.Find(l => l.Id == id);
    public Promocao PromocaoPorId(int id) => Promocoes.Find(p => p.Id == id);
    public Aposta ApostaPorId(int id) => Apostas.Find(a => a.Id == id);
    public Partida PartidaPorId(int id) => Partidas.Find(p => p.Id == id);

    // The last match with a result (status 4) and the first one still open (status 2 or 3).
    public Partida Anterior(int idTime) => Partidas.Where(p => p.IdTime == idTime && p.Status >= 4).OrderByDescending(p => p.Data).FirstOrDefault();
    public Partida Proxima(int idTime) => Partidas.Where(p => p.IdTime == idTime && p.Status > 0 && p.Status < 4).OrderBy(p => p.Data).FirstOrDefault();
    public List<Aposta> ApostasDe(int idUser, int idPartida) => Apostas.Where(a => a.IdUser == idUser && a.IdPartida == idPartida).OrderBy(a => a.Id).ToList();

    public Aposta NovaAposta(int idUser, int idPartida) {
        var a = new Aposta { Id = Apostas.Select(x => x.Id).DefaultIfEmpty(1000).Max() + 1, IdUser = idUser, IdPartida = idPartida };
        Apostas.Add(a);
        return a;
    }

    public int Status(int idUser, int idRequisito) => StatusRequisitos.Find(s => s.IdUser == idUser && s.IdRequisito == idRequisito)?.Status ?? 0;
    public void DefinirStatus(int idUser, int idRequisito, int status) {
        StatusRequisito s = StatusRequisitos.Find(x => x.IdUser == idUser && x.IdRequisito == idRequisito);
        if (s == null) StatusRequisitos.Add(new StatusRequisito { IdUser = idUser, IdRequisito = idRequisito, Status = status });
        else s.Status = status;
    }

    // Ranking points: TipoRanking 0 = year, 1 = current month, 2 = the month before, ...
    public int PontosDe(Usuario u, int idTime, int tipo) {
        PontosTime p = u.Pontos.Find(x => x.IdTime == idTime);
        if (p == null) return 0;
        if (tipo <= 0) return p.Ano;
        return tipo - 1 < p.Meses.Count ? p.Meses[tipo - 1] : 0;
    }

    // Users of a club (activated or with points there), best first.
    public List<(Usuario u, int pontos)> Ranking(int idTime, int tipo, Func<Usuario, bool> filtro = null) =>
        Usuarios.Where(u => (u.Times.Contains(idTime) || u.Pontos.Exists(p => p.IdTime == idTime)) && (filtro == null || filtro(u)))
            .Select(u => (u, PontosDe(u, idTime, tipo))).OrderByDescending(x => x.Item2).ThenBy(x => x.u.Id).ToList();

    public bool PromocaoVigente(Promocao p) => p.DataFim > DateTime.Now;
}
