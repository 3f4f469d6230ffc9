// Stand-in for the game's web service (the game server stand-in): a small web program answering every endpoint the app calls, from the store (Loja).
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.WebUtilities;
using static Servidor.Loja;

namespace Servidor;

public static class Programa {
    // dotnet run --project stubs/Servidor -- --urls http://127.0.0.1:PORT [--dados path] (or --porta PORT, or just PORT)
    public static void Main(string[] args) {
        string url = "http://127.0.0.1:5080", dados = null;
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i].Split(';')[0];
            else if (args[i].StartsWith("--urls=")) url = args[i].Substring(7).Split(';')[0];
            else if (args[i] == "--porta" && i + 1 < args.Length) url = "http://127.0.0.1:" + args[++i];
            else if (args[i] == "--dados" && i + 1 < args.Length) dados = args[++i];
            else if (int.TryParse(args[i], out int p)) url = "http://127.0.0.1:" + p;
        }
        WebApplication app = ServidorStandIn.Iniciar(url, dados, true);
        Console.WriteLine("Servidor stand-in ouvindo em " + string.Join(" ", app.Urls));
        app.WaitForShutdown();
    }
}

public static class ServidorStandIn {
    // Store and port of the last server started (tests run one at a time).
    public static Loja Loja { get; private set; }
    public static int Porta { get; private set; }

    // Starts listening on 127.0.0.1:porta (0 = a free port, read it from Porta or PortaDe) and returns once listening.
    public static WebApplication Iniciar(int porta = 0, string caminhoDados = null) => Iniciar("http://127.0.0.1:" + porta, caminhoDados, false);

    // A fresh copy of the data for the server already listening (a clean store for each test).
    public static void Recarregar(string caminhoDados = null) => Loja = Loja.Carregar(caminhoDados ?? CaminhoPadrao());

    public static int PortaDe(WebApplication app) => new Uri(app.Urls.First()).Port;

    public static string CaminhoPadrao() {
        foreach (string c in new[] { Path.Combine(AppContext.BaseDirectory, "dados.json"), "dados.json", Path.Combine("stubs", "Servidor", "dados.json") })
            if (File.Exists(c)) return c;
        throw new FileNotFoundException("dados.json do servidor stand-in não encontrado");
    }

    public static WebApplication Iniciar(string url, string caminhoDados, bool log) {
        Loja loja = Loja.Carregar(caminhoDados ?? CaminhoPadrao());
        WebApplicationBuilder b = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        b.Logging.ClearProviders();
        b.WebHost.UseUrls(url);
        // Proxied requests name their host in the request line; any case of it is accepted.
        b.WebHost.ConfigureKestrel(k => k.AllowHostHeaderOverride = true);
        WebApplication app = b.Build();
        app.Use((HttpContext ctx, RequestDelegate _) => Respostas.Atender(ctx, Loja, log));
        app.StartAsync().GetAwaiter().GetResult();
        Loja = loja;
        Porta = PortaDe(app);
        return app;
    }
}

// The form (POST x-www-form-urlencoded) and query fields of a request.
public class Pedido {
    public readonly Dictionary<string, string> Campos = new(StringComparer.OrdinalIgnoreCase);
    public string this[string k] => Campos.TryGetValue(k, out string v) ? v : null;
    public bool Tem(string k) => Campos.ContainsKey(k);
    public int Int(string k) => int.TryParse(this[k], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
    public double? Real(string k) => double.TryParse((this[k] ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : null;
    // Lists of ids as the client writes them: ["5", "9"].
    public List<int> Ids(string k) => Regex.Matches(this[k] ?? "", @"\d+").Select(m => int.Parse(m.Value)).ToList();
}

public static class Respostas {
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly Dictionary<string, Func<Loja, Pedido, object>> Endpoints = new(StringComparer.OrdinalIgnoreCase) {
        ["TestePing"] = TestePing, ["VerificaUsuarioExiste"] = VerificaUsuarioExiste, ["CriarConta"] = CriarConta,
        ["CriarContaFacebook"] = CriarContaFacebook, ["Login"] = Login, ["aceitouTermosDeUso"] = AceitouTermos,
        ["pegarTermoDeUsoAtual"] = (l, p) => l.Termos,
        ["pegarRegrasAtuais"] = (l, p) => new JsonObject { ["Versao"] = l.VersaoRegras, ["Regulamento"] = l.Regras },
        ["LoginFacebook"] = LoginFacebook, ["PegarDados"] = PegarDados, ["pegarTimes"] = PegarTimes,
        ["idTimePadraoEscolhido"] = TimeEscolhido, ["idTimeAtivado"] = TimeEscolhido, ["idTimeRemover"] = TimeRemover,
        ["pegarTodosOsTimes"] = TodosOsTimes, ["CriarAposta"] = CriarAposta, ["AtualizarAposta"] = AtualizarAposta,
        ["SalvarPalpitePlacar"] = AtualizarAposta, ["SalvarPalpiteEscalacao"] = AtualizarAposta, ["SalvarPalpiteGols"] = AtualizarAposta,
        ["salvarIdOneSignal"] = SalvarIdOneSignal, ["inserirCodigoConvite"] = InserirCodigoConvite,
        ["PegarRanking"] = (l, p) => PegarRanking(l, p, false), ["pegarAmigosFacebook"] = (l, p) => PegarRanking(l, p, true),
        ["selecionaApostasPontosUsuario"] = ApostasPontos, ["PegarPromocoesMyTeam"] = PegarPromocoes,
        ["PegarPromocaoMyTeam"] = PegarPromocao, ["ModificaRequisitoCheckIn"] = ModificaRequisitoCheckIn,
        ["FazerCheckIn"] = FazerCheckIn, ["AtualizaRequisitos"] = AtualizaRequisitos,
        ["CriarLiga"] = CriarLiga, ["RenomearLiga"] = CriarLiga, ["PegarConvitesLiga"] = PegarConvitesLiga,
        ["ConvidarUsuarioLiga"] = ConvidarUsuarioLiga, ["RemoverUsuarioLiga"] = RemoverUsuarioLiga,
        ["AceitarConviteLiga"] = (l, p) => ResponderConvite(l, p, true), ["RecusarConviteLiga"] = (l, p) => ResponderConvite(l, p, false),
        ["PegarLigas"] = PegarLigas, ["SairLiga"] = (l, p) => SairOuFechar(l, p, false), ["FecharLiga"] = (l, p) => SairOuFechar(l, p, true),
        ["PesquisarUsuario"] = (l, p) => UsuariosLiga(l, p, true), ["PegarUsuariosLiga"] = (l, p) => UsuariosLiga(l, p, false),
        ["pegarPropagandas"] = PegarPropagandas, ["pegarVideos"] = PegarVideos, ["salvaIdVideoVisto"] = SalvaIdVideoVisto,
        ["pegarFeedFacebook"] = PegarFeed, ["dadosUserFacebook"] = DadosUserFacebook, ["salvaLatitudeLongitudeIdUser"] = SalvaLocalizacao,
        ["mudarSenhaNome"] = MudarSenhaNome, ["pedirCodigo"] = PedirCodigo, ["verificarCodigo"] = VerificarCodigo,
        ["trocarSenha"] = TrocarSenha, ["criaLog"] = CriaLog, ["pegarMensagens"] = PegarMensagens,
        ["modificaTodosOsPushs"] = (l, p) => Push(l, p, null, p["Ativar"] == "1"),
        ["modificaAvisos"] = (l, p) => Push(l, p, p["Aviso"], false), ["modificaAvisosTrue"] = (l, p) => Push(l, p, p["Aviso"], true),
        ["pegarNoticiasPrincipais"] = PegarNoticias, ["selecionaTemMensagemUsuario"] = TemMensagem,
    };

    public static async Task Atender(HttpContext ctx, Loja loja, bool log) {
        string caminho = ctx.Request.Path.Value ?? "/", baixo = caminho.ToLowerInvariant();
        if (log) Console.WriteLine("[servidor] " + ctx.Request.Method + " " + ctx.Request.Host + caminho);
        if (baixo.EndsWith(".mp4") || baixo.Contains("/videos/")) {
            ctx.Response.ContentType = "video/mp4";
            await ctx.Response.Body.WriteAsync(Video);
            return;
        }
        if (Regex.IsMatch(baixo, @"\.(png|jpe?g|gif)$") || baixo.Contains("/upload/") || baixo.Contains("/img/") || baixo.Contains("/fotos")) {
            ctx.Response.ContentType = "image/png";
            await ctx.Response.Body.WriteAsync(Png);
            return;
        }
        Pedido p = new Pedido();
        foreach (var q in ctx.Request.Query) p.Campos[q.Key] = q.Value.ToString();
        if (ctx.Request.HasFormContentType) {
            foreach (var f in await ctx.Request.ReadFormAsync()) p.Campos[f.Key] = f.Value.ToString();
        } else if (ctx.Request.ContentLength != 0) {
            string corpo = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            foreach (var f in QueryHelpers.ParseQuery(corpo)) p.Campos[f.Key] = f.Value.ToString();
        }
        string nome = caminho.TrimEnd('/').Split('/').Last();
        object r;
        if (!Endpoints.TryGetValue(nome, out var h)) {
            ctx.Response.StatusCode = 404;
            r = Erro("Endpoint desconhecido: " + nome);
        } else {
            lock (loja) r = h(loja, p);
        }
        ctx.Response.ContentType = r is string ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(r is string s ? s : ((JsonNode)r).ToJsonString(Json));
    }

    // ---- helpers
    static JsonObject Erro(string msg) => new() { ["Sucesso"] = false, ["Mensagem"] = msg };
    static JsonObject Ok(string msg = null) => msg == null ? new() { ["Sucesso"] = true } : new() { ["Sucesso"] = true, ["Mensagem"] = msg };
    static readonly JsonObject SemToken = Erro("Usuário não encontrado, faça login novamente");
    static JsonArray Lista(IEnumerable<int> ids) => new(ids.Select(i => (JsonNode)i).ToArray());
    static JsonArray Lista(IEnumerable<JsonNode> itens) => new(itens.ToArray());
    static string Data(DateTime d, string formato) => d.ToString(formato, Inv);
    static int IdTime(Loja l, Pedido p, Usuario u) => p.Int("IdTime") > 0 ? p.Int("IdTime") : u.IdTime;

    static int[] Versao(string v) => (v ?? "").Split('.').Select(x => int.TryParse(x, out int n) ? n : 0).ToArray();
    static bool VersaoAceita(string v, string minima) {
        if (string.IsNullOrWhiteSpace(v)) return false;
        int[] a = Versao(v), b = Versao(minima);
        for (int i = 0; i < Math.Max(a.Length, b.Length); i++) {
            int x = i < a.Length ? a[i] : 0, y = i < b.Length ? b[i] : 0;
            if (x != y) return x > y;
        }
        return true;
    }

    // ---- first use and login
    static object TestePing(Loja l, Pedido p) {
        JsonObject r(bool ok, string msg, string botao, string url) => new() { ["Sucesso"] = ok, ["Mensagem"] = msg, ["ButtonText"] = botao, ["Url"] = url };
        if (l.Manutencao) return r(false, "Servidor em manutencao, tente novamente mais tarde", "TENTAR NOVAMENTE", "");
        if (!VersaoAceita(p["VersaoApp"], l.VersaoMinima)) return r(false, "Existe uma nova versão do aplicativo, atualize para continuar", "ATUALIZAR", l.UrlAtualizacao);
        if (p.Int("IdTime") != 0 && l.TimePorId(p.Int("IdTime")) == null) return r(false, "Time não encontrado", "TENTAR NOVAMENTE", "");
        return r(true, "ok", "", "");
    }

    static object VerificaUsuarioExiste(Loja l, Pedido p) => new JsonObject { ["Existe"] = l.PorEmail(p["Email"]) != null };

    static Usuario NovoUsuario(Loja l, string email, string senha, string nome, string idFacebook, int idTime) {
        var u = new Usuario {
            Id = l.Usuarios.Max(x => x.Id) + 1, Email = email ?? "", Senha = senha ?? "", Nome = nome, IdFacebook = idFacebook ?? "",
            AceitouTermos = true, IdTime = l.TimePorId(idTime) != null ? idTime : 0
        };
        u.Token = "token-" + u.Id + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        u.CodigoConvite = "MT" + u.Id.ToString("000");
        if (u.IdTime > 0) u.Times.Add(u.IdTime);
        l.Usuarios.Add(u);
        return u;
    }

    static object CriarConta(Loja l, Pedido p) {
        string email = (p["Email"] ?? "").Trim(), nome = (p["Nome"] ?? "").Trim(), idFace = p["IdFacebook"] ?? "";
        if (email == "" && idFace == "") return Erro("Email inválido");
        if (email != "" && !email.Contains('@')) return Erro("Email inválido");
        if (l.PorEmail(email) != null) return Erro("Usuário já existe");
        if (l.PorFacebook(idFace) != null) return Erro("Esta conta do Facebook já está cadastrada");
        if (idFace == "" && (p["Senha"] ?? "").Length < 6) return Erro("Senha deve ter pelo menos 6 caracteres");
        if (nome.Length < 3) return Erro("Nome muito curto");
        Usuario u = NovoUsuario(l, email, p["Senha"], nome, idFace, p.Int("IdTime"));
        u.TokenFacebook = p["TokenFacebook"];
        u.VersaoApp = p["VersaoApp"];
        return new JsonObject { ["Sucesso"] = true, ["Token"] = u.Token, ["IdUser"] = u.Id };
    }

    // Links a Facebook account: to the user of that e-mail, else creates the account.
    static object CriarContaFacebook(Loja l, Pedido p) {
        string idFace = p["IdFacebook"] ?? "";
        if (idFace == "") return Erro("2 - Conta do Facebook não informada");
        Usuario ja = l.PorFacebook(idFace), u = l.PorEmail(p["Email"]);
        if (ja != null && u != null && ja != u) return Erro("2 - Esta conta do Facebook já está ligada a outro usuário");
        u ??= ja ?? NovoUsuario(l, p["Email"], "", string.IsNullOrWhiteSpace(p["Nome"]) ? "Torcedor" : p["Nome"], idFace, 0);
        u.IdFacebook = idFace;
        u.TokenFacebook = p["TokenFacebook"];
        return new JsonObject { ["Sucesso"] = true, ["Token"] = u.Token, ["IdUser"] = u.Id };
    }

    static object Login(Loja l, Pedido p) {
        Usuario u = l.PorEmail(p["Email"]);
        if (u == null || string.IsNullOrEmpty(u.Senha) || u.Senha != p["Senha"]) return Erro("Email ou senha incorretos");
        u.VersaoApp = p["VersaoApp"];
        var r = new JsonObject { ["Sucesso"] = true, ["AceitouTermos"] = u.AceitouTermos, ["IdUser"] = u.Id, ["IdTime"] = u.IdTime, ["IdVideo"] = u.IdVideo.ToString() };
        if (u.AceitouTermos) r["Token"] = u.Token; else r["Termos"] = l.Termos;
        return r;
    }

    static object AceitouTermos(Loja l, Pedido p) {
        Usuario u = l.PorId(p.Int("Id"));
        if (u == null) return Erro("Usuário não encontrado");
        u.AceitouTermos = true;
        return new JsonObject { ["Sucesso"] = true, ["Token"] = u.Token };
    }

    static object LoginFacebook(Loja l, Pedido p) {
        if (string.IsNullOrEmpty(p["IdFacebook"])) return Erro("2 - Conta do Facebook não informada");
        Usuario u = l.PorFacebook(p["IdFacebook"]);
        if (u == null) return Erro("1 - Usuário não cadastrado");
        u.TokenFacebook = p["TokenFacebook"];
        return new JsonObject { ["Sucesso"] = true, ["IdTime"] = u.IdTime, ["Nome"] = u.Nome, ["Token"] = u.Token, ["IdVideo"] = u.IdVideo.ToString() };
    }

    // ---- user's data
    static JsonObject ApostaJson(Aposta a) => new() {
        ["IdAposta"] = a.Id, ["GolsFavor"] = a.GolsFavor, ["GolsContra"] = a.GolsContra, ["PontosPlacar"] = a.PontosPlacar,
        ["PontosEscalacao"] = a.PontosEscalacao, ["PontosGols"] = a.PontosGols, ["Escalacao"] = Lista(a.Escalacao), ["Goleadores"] = Lista(a.Goleadores)
    };

    static JsonNode PartidaJson(Loja l, Partida m, Usuario u) => m == null ? null : new JsonObject {
        ["Id"] = m.Id, ["Competicao"] = m.Competicao, ["Estadio"] = m.Estadio, ["Data"] = Data(m.Data, "dd/MM/yyyy HH:mm"),
        ["Adversario"] = m.Adversario, ["Mandante"] = m.Mandante ? 1 : 0, ["GolsFavor"] = m.GolsFavor, ["GolsContra"] = m.GolsContra,
        ["Status"] = m.Status, ["Escalacao"] = Lista(m.Escalacao), ["Goleadores"] = Lista(m.Goleadores),
        ["Apostas"] = Lista(l.ApostasDe(u.Id, m.Id).Select(a => (JsonNode)ApostaJson(a)))
    };

    static bool MensagemNova(Loja l, Usuario u, int idTime) => l.Mensagens.Exists(m => (m.IdUser == 0 || m.IdUser == u.Id)
        && (m.IdTime == 0 || m.IdTime == idTime) && !u.MensagensLidas.Contains(m.Id));
    static bool ConviteNovo(Loja l, Usuario u, int idTime) => l.Ligas.Exists(g => g.IdTime == idTime && g.Convidados.Contains(u.Id) && !u.ConvitesVistos.Contains(g.Id));
    static bool PromocaoNova(Loja l, Usuario u, int idTime) => l.Promocoes.Exists(x => x.IdTime == idTime && l.PromocaoVigente(x) && !u.PromocoesVistas.Contains(x.Id));

    static object PegarDados(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u);
        if (p.Tem("IdOneSignal")) l.UltimoIdOneSignal = u.IdOneSignal = p["IdOneSignal"];
        u.VersaoApp = p["VersaoApp"]; u.TipoCelular = p["TipoCelular"]; u.VersaoAndroid = p["VersaoAndroid"];
        Partida proxima = l.Proxima(idTime);
        if (proxima != null && l.ApostasDe(u.Id, proxima.Id).Count == 0) l.NovaAposta(u.Id, proxima.Id);
        return new JsonObject {
            ["IdUsuario"] = u.Id, ["IdTimePadrao"] = u.IdTime, ["NomeUsuario"] = u.Nome, ["EmailSecundario"] = u.EmailSecundario,
            ["ConvidadoPor"] = u.ConvidadoPor, ["CodigoConvites"] = u.CodigoConvite,
            ["timesAtivados"] = Lista(u.Times.Select(t => (JsonNode)new JsonObject {
                ["id"] = t, ["time"] = l.TimePorId(t)?.Nome, ["aviso"] = t != idTime && (MensagemNova(l, u, t) || ConviteNovo(l, u, t)) })),
            ["TemMensagem"] = MensagemNova(l, u, idTime) ? 1 : 0, ["TemConvite"] = ConviteNovo(l, u, idTime) ? 1 : 0,
            ["TemPromocao"] = PromocaoNova(l, u, idTime) ? 1 : 0,
            ["PushPromocao"] = u.PushPromocao ? 1 : 0, ["PushPartida"] = u.PushPartida ? 1 : 0, ["PushLiga"] = u.PushLiga ? 1 : 0,
            ["IdFacebook"] = string.IsNullOrEmpty(u.IdFacebook) ? null : u.IdFacebook,
            ["MaxLigas"] = l.MaxLigas, ["MaxUsuariosLigas"] = l.MaxUsuariosLigas, ["VersaoRegulamento"] = l.VersaoRegras,
            ["Jogadores"] = Lista(l.Jogadores.Where(j => j.IdTime == idTime).Select(j => (JsonNode)new JsonObject {
                ["Id"] = j.Id, ["Nome"] = j.Nome, ["Foto"] = j.Foto ?? "jogador" + j.Id + ".png", ["Posicao"] = j.Posicao, ["Ativo"] = j.Ativo ? 1 : 0 })),
            ["PartidaAnterior"] = PartidaJson(l, l.Anterior(idTime), u),
            ["ProximaPartida"] = PartidaJson(l, proxima, u),
        };
    }

    // ---- clubs
    static JsonObject TimeJson(Time t) => new() { ["id"] = t.Id, ["time"] = t.Nome };

    static object PegarTimes(Loja l, Pedido p) => new JsonObject { ["Times"] = Lista(l.Times.Select(t => (JsonNode)TimeJson(t))) };

    static object TodosOsTimes(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        return new JsonObject {
            ["TimesAtivados"] = Lista(l.Times.Where(t => u.Times.Contains(t.Id)).Select(t => (JsonNode)TimeJson(t))),
            ["TimesNaoAtivados"] = Lista(l.Times.Where(t => !u.Times.Contains(t.Id)).Select(t => (JsonNode)TimeJson(t)))
        };
    }

    // Makes the club the user's default and activates it.
    static object TimeEscolhido(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Time t = l.TimePorId(p.Int("IdTime"));
        if (t == null) return Erro("Time não encontrado");
        if (!u.Times.Contains(t.Id)) u.Times.Add(t.Id);
        u.IdTime = t.Id;
        return Ok("Time " + t.Nome + " escolhido");
    }

    static object TimeRemover(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int id = p.Int("IdTime");
        if (!u.Times.Contains(id)) return Erro("Este time não está ativado");
        if (u.Times.Count < 2) return Erro("Pelo menos um time deve estar ativo");
        u.Times.Remove(id);
        if (u.IdTime == id) u.IdTime = u.Times[0];
        return Ok("Removido com sucesso");
    }

    // ---- guesses
    static object CriarAposta(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Partida m = l.Proxima(IdTime(l, p, u));
        if (m == null) return Erro("Não existe próxima partida");
        if (m.Status != 3) return Erro("Os palpites desta partida estão fechados");
        if (l.ApostasDe(u.Id, m.Id).Count >= 2) return Erro("Você já tem dois palpites para esta partida");
        return new JsonObject { ["Sucesso"] = true, ["IdAposta"] = l.NovaAposta(u.Id, m.Id).Id };
    }

    // AtualizarAposta and the three SalvarPalpite* endpoints: each field present is saved.
    static object AtualizarAposta(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Aposta a = l.ApostaPorId(p.Int("Id"));
        if (a == null || a.IdUser != u.Id) return Erro("Palpite não encontrado");
        Partida m = l.PartidaPorId(a.IdPartida);
        if (m == null || m.Status >= 4 || m.Status < 2 || m.Data <= DateTime.Now) return Erro("Os palpites desta partida estão encerrados");
        List<int> doTime = l.Jogadores.Where(j => j.IdTime == m.IdTime).Select(j => j.Id).ToList();
        List<int> escalacao = p.Ids("Escalacao").Where(doTime.Contains).Distinct().Take(11).ToList();
        // A closed line-up (status 2) may come back unchanged with the whole guess (AtualizarAposta), not changed.
        if (p.Tem("Escalacao") && m.Status != 3 && !escalacao.Order().SequenceEqual(a.Escalacao.Order())) return Erro("A escalação desta partida está fechada");
        if (p.Tem("GolsFavor") || p.Tem("GolsContra")) {
            if (p.Int("GolsFavor") < 0 || p.Int("GolsContra") < 0) return Erro("Placar inválido");
            a.GolsFavor = p.Int("GolsFavor");
            a.GolsContra = p.Int("GolsContra");
        }
        if (p.Tem("Escalacao")) a.Escalacao = escalacao;
        if (p.Tem("Goleadores")) a.Goleadores = p.Ids("Goleadores").Where(doTime.Contains).ToList();
        return Ok();
    }

    // ---- push, invites, logs
    static object SalvarIdOneSignal(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        l.UltimoIdOneSignal = u.IdOneSignal = p["PlayerId"];
        return Ok("ok");
    }

    static object InserirCodigoConvite(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        string codigo = (p["Codigo"] ?? "").Trim();
        Usuario dono = l.Usuarios.Find(x => string.Equals(x.CodigoConvite, codigo, StringComparison.OrdinalIgnoreCase));
        if (!string.IsNullOrEmpty(u.ConvidadoPor)) return Erro("Você já usou um código de convite");
        if (dono == null) return Erro("Código inválido");
        if (dono == u) return Erro("Você não pode usar o seu próprio código");
        u.ConvidadoPor = dono.Nome;
        dono.PontosExtras += 5;
        return Ok(dono.Nome);
    }

    static object Push(Loja l, Pedido p, string aviso, bool valor) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        if (aviso == null || aviso == "push_partida") u.PushPartida = valor;
        if (aviso == null || aviso == "push_promocao") u.PushPromocao = valor;
        if (aviso == null || aviso == "push_liga") u.PushLiga = valor;
        if (aviso == "tem_convite" && !valor) u.ConvitesVistos.AddRange(l.Ligas.FindAll(g => g.Convidados.Contains(u.Id)).ConvertAll(g => g.Id));
        return Ok();
    }

    static object CriaLog(Loja l, Pedido p) {
        l.Logs.Add(new Registro { IdUser = l.PorToken(p["Token"])?.Id ?? 0, Tipo = p["Tipo"], Dado1 = p["Dado1"], Dado2 = p["Dado2"] });
        return Ok();
    }

    // ---- rankings
    static JsonObject UsuarioRanking(Usuario u, int pontos) => new() { ["id_user"] = u.Id, ["name"] = u.Nome, ["id_facebook"] = u.IdFacebook, ["score"] = pontos };

    static object PegarRanking(Loja l, Pedido p, bool facebook) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u), tipo = p.Int("TipoRanking"), pagina = Math.Max(1, p.Int("Pagina")), quant = p.Int("NumResultados") > 0 ? p.Int("NumResultados") : 30;
        Liga liga = p.Int("IdLiga") > 0 ? l.LigaPorId(p.Int("IdLiga")) : null;
        if (p.Int("IdLiga") > 0 && liga == null) return Erro("Liga não encontrada");
        if (liga != null) idTime = liga.IdTime;
        var lista = l.Ranking(idTime, tipo, x => (liga == null || liga.Membros.Contains(x.Id)) && (!facebook || !string.IsNullOrEmpty(x.IdFacebook)));
        int pos = lista.FindIndex(x => x.u == u);
        var r = new JsonObject {
            ["TemMais"] = lista.Count > pagina * quant, ["Pontos"] = pos < 0 ? 0 : lista[pos].pontos, ["Posicao"] = pos + 1,
            ["Lista"] = Lista(lista.Skip((pagina - 1) * quant).Take(quant).Select(x => (JsonNode)UsuarioRanking(x.u, x.pontos)))
        };
        if (liga != null)
            r["Convidados"] = Lista(liga.Convidados.Select(l.PorId).Where(x => x != null).Select(x => (JsonNode)UsuarioRanking(x, 0)));
        return r;
    }

    // The user's guesses on finished matches of the period (DiminuiMes 0 = this year, 1 = this month, 2 = last month...).
    static object ApostasPontos(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u), k = p.Int("DiminuiMes");
        DateTime mes = DateTime.Today.AddMonths(-Math.Max(0, k - 1));
        var itens = l.Partidas.Where(m => m.IdTime == idTime && m.Status >= 4 && m.Data.Year == mes.Year && (k == 0 || m.Data.Month == mes.Month))
            .OrderByDescending(m => m.Data)
            .SelectMany(m => l.ApostasDe(u.Id, m.Id).Select(a => (JsonNode)new JsonObject {
                ["data"] = Data(m.Data, "yyyy-MM-dd HH:mm:ss"), ["adversary"] = m.Adversario, ["match_score"] = a.PontosPlacar,
                ["escalation"] = a.PontosEscalacao, ["goals"] = a.PontosGols }));
        return new JsonObject { ["Sucesso"] = true, ["Lista"] = Lista(itens), ["Extras"] = u.PontosExtras };
    }

    // ---- promotions
    static JsonObject PromocaoJson(Loja l, Promocao x, Usuario u) {
        int[] st = x.Requisitos.Select(q => l.Status(u.Id, q.Id)).ToArray();
        int status = DateTime.Now < x.DataInicio ? 3 : st.Length > 0 && st.All(s => s == 2) ? 1 : 2;
        return new JsonObject {
            ["id"] = x.Id, ["id_bar"] = x.IdBar, ["titulo"] = x.Titulo, ["nome_bar"] = x.NomeBar, ["endereco"] = x.Endereco,
            ["descricao"] = x.Descricao, ["adversario"] = x.Adversario, ["is_mandante"] = x.Mandante,
            ["data_hora_inicio"] = Data(x.DataInicio, "yyyy-MM-dd HH:mm:ss"), ["data_hora_fim"] = Data(x.DataFim, "yyyy-MM-dd HH:mm:ss"),
            ["cod_usuario"] = u.CodigoConvite + "-" + x.Id, ["status"] = status, ["foto"] = x.Foto,
            ["latitude"] = x.Latitude, ["longitude"] = x.Longitude,
            ["requisito"] = Lista(x.Requisitos.Select((q, i) => (JsonNode)new JsonObject {
                ["idPromocao"] = x.Id, ["idRequisito"] = q.Id, ["descricao"] = q.Descricao, ["status"] = st[i], ["isCheckIn"] = q.CheckIn }))
        };
    }

    static object PegarPromocoes(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u), pagina = Math.Max(1, p.Int("Pagina")), quant = p.Int("NumResultados") > 0 ? p.Int("NumResultados") : 10;
        var todas = l.Promocoes.Where(x => x.IdTime == idTime && l.PromocaoVigente(x)).OrderBy(x => x.DataInicio).ThenBy(x => x.Id).ToList();
        var pag = todas.Skip((pagina - 1) * quant).Take(quant).ToList();
        foreach (Promocao x in pag) if (!u.PromocoesVistas.Contains(x.Id)) u.PromocoesVistas.Add(x.Id);
        return new JsonObject {
            ["Sucesso"] = true, ["Codigo"] = u.CodigoConvite, ["TemMais"] = todas.Count > pagina * quant,
            ["Lista"] = Lista(pag.Select(x => (JsonNode)PromocaoJson(l, x, u)))
        };
    }

    static object PegarPromocao(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Promocao x = l.PromocaoPorId(p.Int("IdPromocao"));
        if (x == null) return Erro("Promoção não encontrada");
        return new JsonObject { ["Sucesso"] = true, ["Codigo"] = u.CodigoConvite, ["Lista"] = new JsonArray(PromocaoJson(l, x, u)) };
    }

    // Marks the check-in requirement of a promotion (or the one given by id) as done.
    static object CheckIn(Loja l, Usuario u, Promocao x, Requisito q) {
        if (x == null || q == null || !q.CheckIn) return Erro("Check-in não encontrado");
        if (!l.PromocaoVigente(x) || DateTime.Now < x.DataInicio) return Erro("Promoção fora do período");
        if (l.Status(u.Id, q.Id) == 2) return Erro("Check-in já realizado");
        l.DefinirStatus(u.Id, q.Id, 2);
        JsonObject r = PromocaoJson(l, x, u);
        r["Sucesso"] = true;
        return r;
    }

    static object ModificaRequisitoCheckIn(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Promocao x = l.PromocaoPorId(p.Int("IdPromocao"));
        return CheckIn(l, u, x, x?.Requisitos.Find(q => q.CheckIn));
    }

    static object FazerCheckIn(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Promocao x = l.Promocoes.Find(y => y.Requisitos.Exists(q => q.Id == p.Int("IdRequisito")));
        return CheckIn(l, u, x, x?.Requisitos.Find(q => q.Id == p.Int("IdRequisito")));
    }

    static object AtualizaRequisitos(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Promocao x = l.PromocaoPorId(p.Int("IdPromocao"));
        if (x == null) return Erro("Promoção não encontrada");
        return new JsonObject {
            ["Sucesso"] = true,
            ["Lista"] = Lista(x.Requisitos.Select(q => (JsonNode)new JsonObject { ["idRequisito"] = q.Id, ["status"] = l.Status(u.Id, q.Id) }))
        };
    }

    // A position within 200 m (or the fix's accuracy) of a running promotion's bar makes its check-in available.
    static object SalvaLocalizacao(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        double? lat = p.Real("Latitude"), lon = p.Real("Longitude");
        if (lat == null || lon == null) return Erro("Localização inválida");
        u.Latitude = lat; u.Longitude = lon;
        double raio = Math.Max(200, p.Real("Precisao") ?? 0);
        var r = new JsonObject { ["Sucesso"] = true, ["SalvouLocalizacao"] = true, ["CheckIn"] = false };
        foreach (Promocao x in l.Promocoes.Where(x => u.Times.Contains(x.IdTime) && x.DataInicio <= DateTime.Now && l.PromocaoVigente(x))) {
            Requisito q = x.Requisitos.Find(y => y.CheckIn);
            if (q == null || l.Status(u.Id, q.Id) == 2 || Distancia(lat.Value, lon.Value, x.Latitude, x.Longitude) > raio) continue;
            l.DefinirStatus(u.Id, q.Id, 1);
            r["CheckIn"] = true; r["IdRequisito"] = q.Id; r["Bar"] = x.NomeBar; r["IdPromocao"] = x.Id;
            break;
        }
        return r;
    }

    static double Distancia(double lat1, double lon1, double lat2, double lon2) {
        double rad(double g) => g * Math.PI / 180;
        double a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
        return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    // ---- leagues
    static JsonObject LigaJson(Loja l, Liga g) {
        Usuario dono = l.PorId(g.IdDono);
        return new() { ["IdLeague"] = g.Id, ["LeagueName"] = g.Nome, ["OwnerId"] = g.IdDono, ["OwnerName"] = dono?.Nome, ["OwnerFacebook"] = dono?.IdFacebook };
    }

    static object CriarLiga(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        string nome = (p["Name"] ?? "").Trim();
        if (nome.Length < 3) return Erro("O nome da liga deve ter pelo menos 3 letras");
        if (p.Int("IdLeague") > 0) {
            Liga g = l.LigaPorId(p.Int("IdLeague"));
            if (g == null) return Erro("Liga não encontrada");
            if (g.IdDono != u.Id) return Erro("Apenas o dono pode renomear a liga");
            g.Nome = nome;
            return new JsonObject { ["Sucesso"] = true, ["Id"] = g.Id };
        }
        int idTime = IdTime(l, p, u);
        if (l.Ligas.Count(g => g.IdDono == u.Id && g.IdTime == idTime) >= l.MaxLigas) return Erro("Você atingiu o máximo de ligas");
        var nova = new Liga { Id = l.Ligas.Select(g => g.Id).DefaultIfEmpty(0).Max() + 1, IdTime = idTime, IdDono = u.Id, Nome = nome };
        nova.Membros.Add(u.Id);
        l.Ligas.Add(nova);
        return new JsonObject { ["Sucesso"] = true, ["Id"] = nova.Id };
    }

    static object PegarLigas(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u);
        return Lista(l.Ligas.Where(g => g.IdTime == idTime && g.Membros.Contains(u.Id)).Select(g => (JsonNode)LigaJson(l, g)));
    }

    static object PegarConvitesLiga(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u);
        return Lista(l.Ligas.Where(g => g.IdTime == idTime && g.Convidados.Contains(u.Id)).Select(g => (JsonNode)LigaJson(l, g)));
    }

    static object ConvidarUsuarioLiga(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Liga g = l.LigaPorId(p.Int("IdLeague"));
        Usuario c = l.PorId(p.Int("IdUser"));
        if (g == null) return Erro("Liga não encontrada");
        if (g.IdDono != u.Id) return Erro("Apenas o dono da liga pode convidar");
        if (c == null) return Erro("Usuário não encontrado");
        if (g.Membros.Contains(c.Id)) return Erro("Este usuário já está na liga");
        if (g.Convidados.Contains(c.Id)) return Erro("Este usuário já foi convidado");
        if (g.Membros.Count + g.Convidados.Count >= l.MaxUsuariosLigas) return Erro("A liga atingiu o máximo de usuários");
        g.Convidados.Add(c.Id);
        return Ok();
    }

    static object RemoverUsuarioLiga(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Liga g = l.LigaPorId(p.Int("IdLeague"));
        int id = p.Int("IdUser");
        if (g == null) return Erro("Liga não encontrada");
        if (g.IdDono != u.Id) return Erro("Apenas o dono da liga pode remover usuários");
        if (id == g.IdDono) return Erro("O dono não pode ser removido");
        if (!g.Membros.Remove(id) && !g.Convidados.Remove(id)) return Erro("Este usuário não está na liga");
        return Ok();
    }

    static object ResponderConvite(Loja l, Pedido p, bool aceitar) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Liga g = l.LigaPorId(p.Int("IdLeague"));
        if (g == null || !g.Convidados.Remove(u.Id)) return Erro("Convite não encontrado");
        if (aceitar) g.Membros.Add(u.Id);
        return Ok();
    }

    static object SairOuFechar(Loja l, Pedido p, bool fechar) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Liga g = l.LigaPorId(p.Int("IdLeague"));
        if (g == null) return Erro("Liga não encontrada");
        if (fechar) {
            if (g.IdDono != u.Id) return Erro("Apenas o dono pode fechar a liga");
            l.Ligas.Remove(g);
        } else {
            if (g.IdDono == u.Id) return Erro("O dono não pode sair da liga, apenas fechá-la");
            if (!g.Membros.Remove(u.Id)) return Erro("Você não está nesta liga");
        }
        return Ok();
    }

    // Search (by name; estado 0 none, 1 invited, 2 member) or the league's users (ativo 0 invited, 1 member).
    static object UsuariosLiga(Loja l, Pedido p, bool buscar) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        Liga g = l.LigaPorId(p.Int("IdLeague"));
        if (g == null) return Erro("Liga não encontrada");
        string texto = (p["Name"] ?? "").Trim();
        if (buscar && texto.Length < 2) return Erro("Digite pelo menos 2 letras");
        IEnumerable<Usuario> us = buscar
            ? l.Usuarios.Where(x => x != u && x.Nome != null && x.Nome.Contains(texto, StringComparison.OrdinalIgnoreCase) && x.Times.Contains(g.IdTime)).Take(30)
            : g.Membros.Concat(g.Convidados).Where(id => id != u.Id).Select(l.PorId).Where(x => x != null);
        return new JsonObject {
            ["Sucesso"] = true,
            ["Usuarios"] = Lista(us.Select(x => {
                var o = new JsonObject { ["id"] = x.Id, ["name"] = x.Nome, ["id_facebook"] = x.IdFacebook };
                if (buscar) o["estado"] = g.Membros.Contains(x.Id) ? 2 : g.Convidados.Contains(x.Id) ? 1 : 0;
                else o["ativo"] = g.Membros.Contains(x.Id) ? 1 : 0;
                return (JsonNode)o;
            }))
        };
    }

    // ---- media lists
    static object PegarPropagandas(Loja l, Pedido p) {
        var lista = l.Propagandas.Where(x => x.IdTime == 0 || x.IdTime == p.Int("IdTime")).ToList();
        if (lista.Count == 0) return Erro("Não existem propagandas");
        return new JsonObject { ["Sucesso"] = true, ["Propagandas"] = Lista(lista.Select(x => (JsonNode)new JsonObject { ["id"] = x.Id.ToString(), ["img"] = x.Img, ["url"] = x.Url })) };
    }

    static object PegarVideos(Loja l, Pedido p) {
        var lista = l.Videos.Where(x => x.IdTime == 0 || x.IdTime == p.Int("IdTime")).ToList();
        if (lista.Count == 0) return Erro("Não existem vídeos");
        return new JsonObject { ["Sucesso"] = true, ["Videos"] = Lista(lista.Select(x => (JsonNode)new JsonObject { ["id"] = x.Id, ["nome"] = x.Nome })) };
    }

    static object SalvaIdVideoVisto(Loja l, Pedido p) {
        Usuario u = l.PorId(p.Int("IdUser"));
        if (u == null) return Erro("Usuário não encontrado");
        u.IdVideo = p.Int("IdVideo");
        return Ok();
    }

    static object PegarFeed(Loja l, Pedido p) => Lista(l.Feed.Where(x => x.IdTime == 0 || x.IdTime == p.Int("IdTime")).OrderByDescending(x => x.Data)
        .Select(x => (JsonNode)new JsonObject {
            ["message"] = x.Texto, ["full_picture"] = x.Foto,
            ["created_time"] = Data(x.Data.ToUniversalTime(), "yyyy-MM-dd'T'HH:mm:ss") + "+0000" }));

    static object DadosUserFacebook(Loja l, Pedido p) {
        Usuario u = l.PorFacebook(p["IdFacebook"]);
        if (u == null) return Erro("Usuário não encontrado");
        u.TokenFacebook = p["TokenUser"];
        return Ok();
    }

    static object PegarMensagens(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u);
        var lista = l.Mensagens.Where(m => (m.IdUser == 0 || m.IdUser == u.Id) && (m.IdTime == 0 || m.IdTime == idTime)).OrderByDescending(m => m.Data).ToList();
        foreach (Mensagem m in lista) if (!u.MensagensLidas.Contains(m.Id)) u.MensagensLidas.Add(m.Id);
        return Lista(lista.Select(m => (JsonNode)new JsonObject {
            ["data"] = Data(m.Data, "dd/MM/yyyy HH:mm"), ["assunto"] = m.Assunto, ["remetente"] = m.Remetente, ["mensagem"] = m.Texto }));
    }

    static object TemMensagem(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return new JsonObject { ["TemMensagem"] = 0, ["TemConvite"] = 0, ["TemPromocao"] = 0 };
        int idTime = IdTime(l, p, u);
        return new JsonObject {
            ["TemMensagem"] = MensagemNova(l, u, idTime) ? 1 : 0, ["TemConvite"] = ConviteNovo(l, u, idTime) ? 1 : 0,
            ["TemPromocao"] = PromocaoNova(l, u, idTime) ? 1 : 0
        };
    }

    // ---- account
    static object MudarSenhaNome(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        string senha = p["Senha"] ?? "", nome = (p["Nome"] ?? "").Trim(), email = (p["Email"] ?? "").Trim();
        if (senha.Length > 0 && senha.Length < 6) return Erro("Senha com mínimo de 6 caracteres");
        if (nome.Length > 0 && nome.Length < 3) return Erro("Nome muito curto");
        if (email.Length > 0 && !email.Contains('@')) return Erro("Email secundário incorreto");
        if (nome.Length > 0) u.Nome = nome;
        u.EmailSecundario = email;
        if (senha.Length > 0) { u.Senha = senha; return Ok("Senha e dados alterados com sucesso"); }
        return Ok("Dados alterados com sucesso");
    }

    static object PedirCodigo(Loja l, Pedido p) {
        Usuario u = l.PorEmail(p["Email"]);
        if (u == null) return Erro("Email não existe");
        u.CodigoRecuperacao = Random.Shared.Next(100000, 1000000).ToString();
        u.CodigoVerificado = false;
        return new JsonObject { ["Sucesso"] = true, ["Codigo"] = u.CodigoRecuperacao, ["Mensagem"] = "Código enviado para " + u.Email };
    }

    static object VerificarCodigo(Loja l, Pedido p) {
        Usuario u = l.PorEmail(p["Email"]);
        if (u == null || u.CodigoRecuperacao == null || u.CodigoRecuperacao != (p["Codigo"] ?? "").Trim()) return Erro("Código inválido");
        u.CodigoVerificado = true;
        return Ok("Código verificado");
    }

    static object TrocarSenha(Loja l, Pedido p) {
        Usuario u = l.PorEmail(p["Email"]);
        if (u == null || !u.CodigoVerificado) return Erro("Peça um novo código para trocar a senha");
        if ((p["Senha"] ?? "").Length < 6) return Erro("Senha com minimo de 6 caracteres");
        u.Senha = p["Senha"];
        u.CodigoRecuperacao = null;
        u.CodigoVerificado = false;
        return Ok("Senha alterada com sucesso");
    }

    // ---- news screen
    static object PegarNoticias(Loja l, Pedido p) {
        Usuario u = l.PorToken(p["Token"]);
        if (u == null) return SemToken;
        int idTime = IdTime(l, p, u);
        // The links to guess 2 ("fazer_aposta2", "editar_aposta2") go only to a user who has a second guess on the next match.
        Partida proxima = l.Proxima(idTime);
        bool segundo = proxima != null && l.ApostasDe(u.Id, proxima.Id).Count > 1;
        var itens = l.Noticias.Where(n => (n.IdTime == 0 || n.IdTime == idTime) && (segundo || !(n.Tela ?? "").EndsWith("_aposta2"))).Select(n => (JsonNode)new JsonObject {
            ["id"] = n.Alvo > 0 ? n.Alvo : n.Id, ["titulo"] = n.Titulo, ["descricao"] = n.Descricao, ["tela"] = n.Tela,
            ["url"] = n.Url, ["tipo"] = n.Tipo, ["imagem"] = n.Imagem }).ToList();
        // The invite this user sent (kept by the app until told) shows as accepted once the guest is a member.
        Liga g = l.LigaPorId(p.Int("IdLigaConvidado"));
        Usuario convidado = l.PorId(p.Int("IdConvidado"));
        if (g != null && convidado != null && g.Membros.Contains(convidado.Id))
            itens.Insert(0, new JsonObject { ["id"] = g.Id, ["titulo"] = "Convite aceito", ["descricao"] = convidado.Nome + " entrou na liga " + g.Nome,
                ["tela"] = "liga_pontos", ["url"] = "", ["tipo"] = 0, ["imagem"] = "" });
        var ano = l.Ranking(idTime, 0);
        int pos = ano.FindIndex(x => x.u == u);
        // Each league of the user as "id;month position;month points", the form the app keeps (PosicoesLigaAnterior).
        string ligas = string.Join(";", l.Ligas.Where(x => x.IdTime == idTime && x.Membros.Contains(u.Id)).Select(x => {
            var mes = l.Ranking(idTime, 1, y => x.Membros.Contains(y.Id));
            int i = mes.FindIndex(y => y.u == u);
            return x.Id + ";" + (i + 1) + ";" + (i < 0 ? 0 : mes[i].pontos);
        }));
        return new JsonObject {
            ["Sucesso"] = true, ["Noticias"] = Lista(itens), ["MesAtual"] = DateTime.Now.Month.ToString(),
            ["Posicao"] = (pos + 1).ToString(), ["Pontos"] = (pos < 0 ? 0 : ano[pos].pontos).ToString(), ["PosicoesLigas"] = ligas
        };
    }

    // ---- media files
    static readonly byte[] Png = GerarPng(2, 2);
    static readonly byte[] Video = Encoding.ASCII.GetBytes("\0\0\0\x18" + "ftypmp42\0\0\0\0mp42isom").Concat(new byte[232]).ToArray();

    // A blank (white) RGB PNG of the given size.
    static byte[] GerarPng(int w, int h) {
        var cru = new byte[h * (1 + w * 3)];
        for (int y = 0; y < h; y++) Array.Fill(cru, (byte)255, y * (1 + w * 3) + 1, w * 3);
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(cru);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        byte[] ihdr = new byte[13];
        Be(ihdr, 0, (uint)w); Be(ihdr, 4, (uint)h);
        ihdr[8] = 8; ihdr[9] = 2;
        Bloco(png, "IHDR", ihdr);
        Bloco(png, "IDAT", z.ToArray());
        Bloco(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void Be(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

    static void Bloco(Stream s, string tipo, byte[] dados) {
        byte[] corpo = Encoding.ASCII.GetBytes(tipo).Concat(dados).ToArray(), n = new byte[4], c = new byte[4];
        Be(n, 0, (uint)dados.Length);
        uint crc = 0xFFFFFFFF;
        foreach (byte x in corpo) {
            crc ^= x;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        Be(c, 0, ~crc);
        s.Write(n); s.Write(corpo); s.Write(c);
    }
}
