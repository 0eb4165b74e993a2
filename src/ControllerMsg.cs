/*
 * Turns a message type and index into text in one of ten languages, and fills the menu and hud
 * labels. Each text is a LocalizedString built with its ten versions in the order of the class
 * summary, and GetString is asked for the one at the language index. Msg switches on the type name
 * and reads the index as a level number, as a choice between two texts, or not at all. It fills
 * placeholders with string.Format from the saved player name, the level or LevelData, and
 * LevelData must be stored with SetLevelData before a win message is built.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds every message and menu label in the ten languages, in LocalizedString's order: 0 English,
/// 1 French, 2 Portuguese, 3 Russian, 4 Spanish, 5 Japanese, 6 Dutch, 7 German, 8 Chinese, 9 Korean.
/// </summary>
public class ControllerMsg : MonoBehaviour
{
    /// <summary>
    /// Scene fills these five Text fields; LocalizeUI writes all of them, so none may be unset when
    /// it runs.
    /// </summary>
    [Header("Menu labels config:")]
    public Text MainMenuStartText;
    public Text MainMenuSettingsText;
    public Text SettingsMenuBackText;
    public Text HudMovesLeftText;
    public Text HudTimeLeftText;

    // The moves or seconds used on the last won level, for the win message
    int LevelData;

    /// <summary>
    /// The arguments follow the fixed language order, so a new language must be added at the same
    /// place in every LocalizedString.
    /// </summary>
    LocalizedString LevelWord = new LocalizedString("Level", "Niveau", "Nível", "Уровень", "Nivel", "レベル", "Level", "Level", "关卡", "레벨");
    /// <summary>
    /// The labels from here to TimeLeftLabel are written only by LocalizeUI, each into the Text
    /// field of the same meaning.
    /// </summary>
    LocalizedString StartLabel = new LocalizedString("Start", "Jouer", "Jogar", "Играть", "Jugar", "スタート", "Start", "Start", "开始", "시작");
    LocalizedString SettingsLabel = new LocalizedString("Settings", "Réglages", "Opções", "Настройки", "Ajustes", "設定", "Instellingen", "Einstellungen", "设置", "설정");
    LocalizedString BackLabel = new LocalizedString("Back", "Retour", "Voltar", "Назад", "Volver", "戻る", "Terug", "Zurück", "返回", "뒤로");
    LocalizedString MovesLeftLabel = new LocalizedString("Moves left", "Coups restants", "Movimentos", "Ходов осталось", "Movimientos", "残り手数", "Zetten over", "Züge übrig", "剩余步数", "남은 이동");
    LocalizedString TimeLeftLabel = new LocalizedString("Time left", "Temps restant", "Tempo", "Осталось времени", "Tiempo", "残り時間", "Tijd over", "Zeit übrig", "剩余时间", "남은 시간");

    // {0} is the player's name
    LocalizedString WelcomeBack = new LocalizedString(
        "Welcome back, {0}! Ready for more puzzles?",
        "Bon retour, {0} ! Prêt pour d'autres puzzles ?",
        "Bem-vindo de volta, {0}! Pronto para mais quebra-cabeças?",
        "С возвращением, {0}! Готов к новым головоломкам?",
        "¡Bienvenido de nuevo, {0}! ¿Listo para más puzles?",
        "おかえりなさい、{0}！もっとパズルを解こう！",
        "Welkom terug, {0}! Klaar voor meer puzzels?",
        "Willkommen zurück, {0}! Bereit für neue Rätsel?",
        "欢迎回来，{0}！准备好迎接更多谜题了吗？",
        "다시 오신 것을 환영해요, {0}! 퍼즐을 더 풀어 볼까요?");

    /// <summary>
    /// Returned for MsgMisc with any index but 1 or 2, without string.Format.
    /// </summary>
    LocalizedString AskName = new LocalizedString(
        "Hello there! What is your name?",
        "Bonjour ! Comment t'appelles-tu ?",
        "Olá! Qual é o seu nome?",
        "Привет! Как тебя зовут?",
        "¡Hola! ¿Cómo te llamas?",
        "こんにちは！あなたの名前は？",
        "Hallo! Hoe heet je?",
        "Hallo! Wie heißt du?",
        "你好！你叫什么名字？",
        "안녕하세요! 이름이 뭐예요?");

    /// <summary>
    /// Its {0} is filled with the saved player name, as in WelcomeBack.
    /// </summary>
    LocalizedString Greeting = new LocalizedString(
        "Nice to meet you, {0}! Let's play.",
        "Enchanté, {0} ! Allons jouer.",
        "Prazer em conhecê-lo, {0}! Vamos jogar.",
        "Приятно познакомиться, {0}! Давай играть.",
        "¡Encantado, {0}! Vamos a jugar.",
        "よろしくね、{0}！さあ遊ぼう。",
        "Leuk je te ontmoeten, {0}! Laten we spelen.",
        "Schön dich kennenzulernen, {0}! Los geht's.",
        "很高兴认识你，{0}！我们开始吧。",
        "만나서 반가워요, {0}! 게임을 시작해요.");

    /// <summary>
    /// Returned unformatted for MsgMisc index 2; the two-letter limit lives only in this text.
    /// </summary>
    LocalizedString NameTooShort = new LocalizedString(
        "That name is too short. Please use at least 2 letters.",
        "Ce nom est trop court. Utilise au moins 2 lettres.",
        "Esse nome é muito curto. Use pelo menos 2 letras.",
        "Имя слишком короткое. Нужно не меньше 2 букв.",
        "Ese nombre es muy corto. Usa al menos 2 letras.",
        "名前が短すぎます。2文字以上にしてください。",
        "Die naam is te kort. Gebruik minstens 2 letters.",
        "Der Name ist zu kurz. Bitte mindestens 2 Buchstaben.",
        "名字太短了。请至少输入2个字母。",
        "이름이 너무 짧아요. 2글자 이상 입력하세요.");

    /// <summary>
    /// StartLevelMsg returns this one for level 1.
    /// </summary>
    LocalizedString StartFirstLevel = new LocalizedString(
        "Drag a row or a column to slide its tiles. Put every tile on the square of its own colour!",
        "Fais glisser une ligne ou une colonne. Place chaque tuile sur la case de sa couleur !",
        "Arraste uma linha ou coluna para deslizar as peças. Coloque cada peça na casa da sua cor!",
        "Сдвигай ряды и столбцы. Поставь каждую плитку на клетку её цвета!",
        "Arrastra una fila o columna para deslizar las fichas. ¡Pon cada ficha en la casilla de su color!",
        "行や列をドラッグしてタイルをスライド。すべてのタイルを同じ色のマスに置こう！",
        "Sleep een rij of kolom om de tegels te schuiven. Zet elke tegel op het vak van zijn kleur!",
        "Ziehe eine Reihe oder Spalte, um die Steine zu schieben. Bring jeden Stein auf das Feld seiner Farbe!",
        "拖动一行或一列来滑动方块。把每个方块放到相同颜色的格子上！",
        "행이나 열을 드래그해 타일을 밀어요. 모든 타일을 같은 색 칸에 놓으세요!");

    /// <summary>
    /// StartLevelMsg returns this one for level 5.
    /// </summary>
    LocalizedString StartTimeLevel = new LocalizedString(
        "This level runs against the clock. Solve it before the time runs out!",
        "Ce niveau se joue contre la montre. Résous-le avant la fin du temps !",
        "Este nível é contra o relógio. Resolva antes que o tempo acabe!",
        "Здесь идёт время. Реши головоломку, пока оно не кончилось!",
        "Este nivel es contrarreloj. ¡Resuélvelo antes de que se acabe el tiempo!",
        "このレベルは時間制限つき。時間切れになる前に解こう！",
        "Dit level gaat tegen de klok. Los het op voordat de tijd om is!",
        "Dieses Level läuft auf Zeit. Löse es, bevor die Zeit abläuft!",
        "这一关有时间限制。在时间用完之前解开它！",
        "이 레벨은 시간 제한이 있어요. 시간이 다 되기 전에 풀어 보세요!");

    /// <summary>
    /// StartLevelMsg returns this one for level 8.
    /// </summary>
    LocalizedString StartInfinityLevel = new LocalizedString(
        "No limits here: take as many moves and as much time as you like.",
        "Aucune limite ici : prends autant de coups et de temps que tu veux.",
        "Aqui não há limites: use quantos movimentos e quanto tempo quiser.",
        "Здесь нет ограничений: ходи сколько хочешь и не торопись.",
        "Aquí no hay límites: usa todos los movimientos y el tiempo que quieras.",
        "ここは制限なし。好きなだけ動かして、ゆっくり考えよう。",
        "Hier zijn geen grenzen: neem zoveel zetten en tijd als je wilt.",
        "Hier gibt es keine Grenzen: nimm dir so viele Züge und so viel Zeit, wie du willst.",
        "这里没有限制：想走几步就走几步，想用多久就用多久。",
        "여기에는 제한이 없어요. 원하는 만큼 움직이고 천천히 생각하세요.");

    /// <summary>
    /// StartLevelMsg returns this one for level 12.
    /// </summary>
    LocalizedString StartArmsLevel = new LocalizedString(
        "Watch out for the arms! After each of your moves, an arm pushes its row or column one step.",
        "Attention aux bras ! Après chacun de tes coups, un bras pousse sa ligne ou sa colonne d'une case.",
        "Cuidado com os braços! Depois de cada jogada sua, um braço empurra a linha ou coluna uma casa.",
        "Осторожно, руки! После каждого твоего хода рука сдвигает свой ряд или столбец на клетку.",
        "¡Cuidado con los brazos! Tras cada movimiento tuyo, un brazo empuja su fila o columna una casilla.",
        "アームに注意！あなたが動かすたびに、アームが行か列を1マス押します。",
        "Pas op voor de armen! Na elke zet duwt een arm zijn rij of kolom één vak op.",
        "Achtung, Arme! Nach jedem deiner Züge schiebt ein Arm seine Reihe oder Spalte um ein Feld.",
        "小心机械臂！你每走一步，机械臂就会把它的行或列推动一格。",
        "팔을 조심하세요! 내가 한 번 움직일 때마다 팔이 행이나 열을 한 칸 밀어요.");

    /// <summary>
    /// Returned for MsgHelp with any index other than 0.
    /// </summary>
    LocalizedString HowToPlay = new LocalizedString(
        "Drag a row or column to slide it. Tiles leaving one end come back at the other. Match every tile to its colour to win.",
        "Fais glisser une ligne ou une colonne. Une tuile qui sort d'un côté revient de l'autre. Place chaque tuile sur sa couleur pour gagner.",
        "Arraste uma linha ou coluna. A peça que sai de um lado volta pelo outro. Coloque cada peça na sua cor para vencer.",
        "Сдвигай ряд или столбец. Плитка, ушедшая за край, появляется с другой стороны. Поставь все плитки на свои цвета, чтобы победить.",
        "Arrastra una fila o columna. La ficha que sale por un lado vuelve por el otro. Pon cada ficha en su color para ganar.",
        "行や列をドラッグしてスライド。端から出たタイルは反対側から戻ります。すべてのタイルを同じ色に合わせればクリア。",
        "Sleep een rij of kolom. Een tegel die aan de ene kant verdwijnt, komt aan de andere kant terug. Zet elke tegel op zijn kleur om te winnen.",
        "Ziehe eine Reihe oder Spalte. Ein Stein, der an einem Ende hinausgeht, kommt am anderen wieder herein. Bring jeden Stein auf seine Farbe, um zu gewinnen.",
        "拖动一行或一列来滑动。从一端滑出的方块会从另一端回来。让每个方块对上自己的颜色即可获胜。",
        "행이나 열을 드래그해 미세요. 한쪽 끝으로 나간 타일은 반대쪽으로 돌아와요. 모든 타일을 제 색에 맞추면 승리!");

    /// <summary>
    /// Returned for MsgHelp index 0.
    /// </summary>
    LocalizedString InfinityHint = new LocalizedString(
        "Stuck? Try to finish one row at a time, then fix the columns.",
        "Bloqué ? Termine une ligne à la fois, puis arrange les colonnes.",
        "Travado? Termine uma linha de cada vez e depois ajuste as colunas.",
        "Застрял? Собирай по одному ряду, а потом поправь столбцы.",
        "¿Atascado? Termina una fila cada vez y luego arregla las columnas.",
        "行き詰まった？1行ずつ完成させてから、列を整えてみよう。",
        "Vast? Maak eerst één rij tegelijk af en zet dan de kolommen goed.",
        "Festgefahren? Löse eine Reihe nach der anderen und ordne dann die Spalten.",
        "卡住了？试着一次完成一行，然后再调整列。",
        "막혔나요? 한 줄씩 완성한 뒤 열을 맞춰 보세요.");

    /// <summary>
    /// Returned for MsgPause with any index other than 0.
    /// </summary>
    LocalizedString Paused = new LocalizedString(
        "Game paused. Press OK to go on, or quit to the menu.",
        "Jeu en pause. Appuie sur OK pour continuer, ou quitte vers le menu.",
        "Jogo pausado. Toque em OK para continuar ou saia para o menu.",
        "Пауза. Нажми OK, чтобы продолжить, или выйди в меню.",
        "Juego en pausa. Pulsa OK para seguir o sal al menú.",
        "一時停止中。OKで再開、またはメニューに戻ります。",
        "Spel gepauzeerd. Druk op OK om verder te gaan, of stop naar het menu.",
        "Pause. Drücke OK zum Weiterspielen oder kehre zum Menü zurück.",
        "游戏已暂停。点OK继续，或退出到菜单。",
        "일시 정지. OK를 눌러 계속하거나 메뉴로 나가세요.");

    /// <summary>
    /// Returned for MsgPause index 0.
    /// </summary>
    LocalizedString PausedTime = new LocalizedString(
        "Paused, but the clock keeps running! Press OK to go on.",
        "Pause, mais le chrono continue ! Appuie sur OK pour reprendre.",
        "Pausado, mas o relógio continua correndo! Toque em OK para continuar.",
        "Пауза, но время идёт! Нажми OK, чтобы продолжить.",
        "¡En pausa, pero el reloj sigue corriendo! Pulsa OK para seguir.",
        "一時停止中ですが、時間は止まりません！OKで再開。",
        "Gepauzeerd, maar de klok loopt door! Druk op OK om verder te gaan.",
        "Pause, aber die Uhr läuft weiter! Drücke OK zum Weiterspielen.",
        "已暂停，但时间仍在流逝！点OK继续。",
        "일시 정지했지만 시간은 계속 흘러요! OK를 눌러 계속하세요.");

    // {0} is the level, {1} the moves or seconds used
    LocalizedString WinLevel = new LocalizedString(
        "Level {0} solved! Your result: {1}.",
        "Niveau {0} réussi ! Ton résultat : {1}.",
        "Nível {0} resolvido! Seu resultado: {1}.",
        "Уровень {0} пройден! Твой результат: {1}.",
        "¡Nivel {0} resuelto! Tu resultado: {1}.",
        "レベル{0}クリア！結果：{1}",
        "Level {0} opgelost! Je resultaat: {1}.",
        "Level {0} gelöst! Dein Ergebnis: {1}.",
        "第{0}关完成！你的成绩：{1}。",
        "레벨 {0} 완료! 결과: {1}.");

    /// <summary>
    /// {0} receives the index, so MsgLoseLevel with index 3 in English gives "Level 3 is lost. Try
    /// again!".
    /// </summary>
    LocalizedString LoseLevel = new LocalizedString(
        "Level {0} is lost. Try again!",
        "Niveau {0} perdu. Réessaie !",
        "Você perdeu o nível {0}. Tente de novo!",
        "Уровень {0} не пройден. Попробуй ещё раз!",
        "Has perdido el nivel {0}. ¡Inténtalo otra vez!",
        "レベル{0}失敗。もう一度挑戦しよう！",
        "Level {0} is verloren. Probeer het opnieuw!",
        "Level {0} verloren. Versuch es noch einmal!",
        "第{0}关失败了。再试一次吧！",
        "레벨 {0} 실패. 다시 도전해요!");

    /// <summary>
    /// Returned for MsgLoseLevel index 0; it has no placeholder and names no level.
    /// </summary>
    LocalizedString LoseNextOpened = new LocalizedString(
        "Lost again, but don't give up: the next level is now open for you!",
        "Encore perdu, mais ne lâche rien : le niveau suivant est ouvert !",
        "Perdeu de novo, mas não desista: o próximo nível está aberto!",
        "Снова неудача, но не сдавайся: следующий уровень открыт!",
        "Has vuelto a perder, pero no te rindas: ¡el siguiente nivel ya está abierto!",
        "また失敗…でも大丈夫、次のレベルを開けておいたよ！",
        "Weer verloren, maar geef niet op: het volgende level is nu open!",
        "Wieder verloren, aber gib nicht auf: Das nächste Level ist jetzt offen!",
        "又失败了，但别放弃：下一关已经为你开放！",
        "또 실패했지만 포기하지 마세요. 다음 레벨이 열렸어요!");

    /// <summary>
    /// The type name picks a message and the index picks a variant or supplies the level; an
    /// unknown type gives string.Empty. Texts that go through string.Format need any other brace
    /// doubled.
    /// </summary>
    public string Msg(string Type, int LanguageIndex, int Index)
    {
        switch (Type)
        {
            case "MsgWelcome":
                // The name is read from PlayerPrefs at call time, so a name saved since the last
                // call shows at once.
                return string.Format(WelcomeBack.GetString(LanguageIndex), PlayerPrefs.GetString("Player Name"));

            case "MsgMisc":
                // 1 greets the name that PopupCenterInputFieldVerify has just saved.
                if (Index == 1)
                    return string.Format(Greeting.GetString(LanguageIndex), PlayerPrefs.GetString("Player Name"));
                // Index 2 is the short-name warning; every other index except 1 asks for the name.
                if (Index == 2)
                    return NameTooShort.GetString(LanguageIndex);
                return AskName.GetString(LanguageIndex);

            case "MsgStartLevel":
                // Here the index is the level number.
                return StartLevelMsg(Index, LanguageIndex);

            case "MsgHelp":
                if (Index == 0)
                    return InfinityHint.GetString(LanguageIndex);
                return HowToPlay.GetString(LanguageIndex);

            case "MsgPause":
                // Index 0 picks the text that says the clock keeps running.
                if (Index == 0)
                    return PausedTime.GetString(LanguageIndex);
                return Paused.GetString(LanguageIndex);

            case "MsgWinLevel":
                // With LevelData 23, Msg("MsgWinLevel", 0, 7) gives "Level 7 solved! Your result:
                // 23.". LevelData keeps the last value stored, 0 before the first SetLevelData.
                return string.Format(WinLevel.GetString(LanguageIndex), Index, LevelData);

            case "MsgLoseLevel":
                // Index 0 is taken for the next-level-opened text, so the level form only applies
                // to nonzero levels.
                if (Index == 0)
                    return LoseNextOpened.GetString(LanguageIndex);
                return string.Format(LoseLevel.GetString(LanguageIndex), Index);
        }

        return string.Empty;
    }

    /// <summary>
    /// Only the first level of each kind has a start message: 1 Moves, 5 Time, 8 Infinity and 12 the
    /// first with arms. Any other level gives string.Empty, so play starts at once.
    /// </summary>
    string StartLevelMsg(int Level, int LanguageIndex)
    {
        // Level 6, for example, matches no case and falls through to string.Empty.
        switch (Level)
        {
            case 1:
                return StartFirstLevel.GetString(LanguageIndex);
            case 5:
                return StartTimeLevel.GetString(LanguageIndex);
            case 8:
                return StartInfinityLevel.GetString(LanguageIndex);
            case 12:
                return StartArmsLevel.GetString(LanguageIndex);
        }

        return string.Empty;
    }

    public void SetLevelData(int Value)
    {
        // Each call replaces the earlier value, which stays until the next call.
        LevelData = Value;
    }

    public string LocalizedLevel(int LanguageIndex)
    {
        // Only the word is returned; the level number is not included.
        return LevelWord.GetString(LanguageIndex);
    }

    public void LocalizeUI(int LanguageIndex)
    {
        // Calling again with another index overwrites all five labels, so a language change takes
        // effect at once.
        MainMenuStartText.text = StartLabel.GetString(LanguageIndex);
        MainMenuSettingsText.text = SettingsLabel.GetString(LanguageIndex);
        SettingsMenuBackText.text = BackLabel.GetString(LanguageIndex);
        HudMovesLeftText.text = MovesLeftLabel.GetString(LanguageIndex);
        HudTimeLeftText.text = TimeLeftLabel.GetString(LanguageIndex);
    }
}
