/*
 * Walks the guild screens against the scenario in `guild.json`. It asks to join a listed guild,
 * then tries to create a guild whose name contains `;`, which is refused without a request. It
 * creates one with a clean name, then opens its members, posts a message and researches a tech.
 * The main assertions check both the requests sent and the visible text.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Guild: the social button → guild list (ask to join) → create a guild (a name with a special character first) →
    // the guild: members and their roles, messages, a guild tech researched with guild stones.
    public class GuildTests
    {
        [Fact]
        public void ListsAsksCreatesAndEntersAGuild()
        {
            // The `;` in `Moon;Hall` must be rejected before any request is sent. `tap 2147485248`
            // selects a tech entry by its grid name.
            string screen = JobRun.Run(TutorialDoneLogin.With("guild.json"), JobRun.ToMainScreen +
                "tap m_MainMenu#5\nwait 0.5\ntap MenuBtn01#5\nwait 1\nshow\ntap m_ApplyBtn#1\ntap m_OK\nwait 0.5\nshow\ntap m_OK\n" +
                "tap m_CreateGuildBtn\ntype m_Input Moon;Hall\ntap m_OK\nwait 0.5\nshow\ntap m_OK\n" +
                "tap m_CreateGuildBtn\ntype m_Input MoonHall\ntap m_OK\nwait 1\nshow\ntap m_OK\n" +
                "tap MenuBtn01#1\nwait 1\nshow\ntap MenuBtn01#2\nwait 1\ntype m_InputStr I am in.\ntap m_InputBtn\nwait 0.5\nshow\n" +
                "tap MenuBtn01#4\nwait 1\ntap 2147485248\nwait 1\ntap m_LevelUpBtn\nwait 0.5\ntap m_ConfirmBtn\nwait 0.5\ntap m_OK\nwait 0.5\nshow\n");
            Assert.Contains("<- C2M_GetGuildList {\"nPage\":0,\"pFilterStr\":\"\"}", screen);
            Assert.Contains("GuildListObj/m_LabelName  \"Iron Wolves\"", screen);
            Assert.Contains("GuildListObj/m_LabelMemberNum  \"30/30\"", screen);
            // The ask request repeats the page and filter of the list request, together with the
            // id of the guild tapped.
            Assert.Contains("<- C2M_GuildAsk {\"nPage\":0,\"lGid\":301,\"pFilterStr\":\"\"}", screen);
            Assert.Contains("GuildListObj/m_LabelState  \"Applied\"", screen);
            Assert.Contains("AlertWnd/m_Text  \"You asked to join Iron Wolves.\"", screen);
            Assert.Contains("AlertWnd/m_Text  \"Special characters cannot be used.\"", screen);
            // Only the second, clean name reached the server, which proves the name with `;` never
            // produced a `C2M_CreateGuild` request.
            Assert.Single(Regex.Matches(screen, "<- C2M_CreateGuild"));
            Assert.Contains("<- C2M_CreateGuild {\"pName\":\"MoonHall\"}", screen);
            Assert.Contains("<- C2M_EnterGuild", screen);
            // The client sent "MoonHall" but the window shows "Moon Hall", so this text comes from
            // the server's data, not from the input.
            Assert.Contains("GuildWnd/m_GuildName  \"Moon Hall\"", screen);
            Assert.Contains("GuildMemberWnd/m_GuildNum  \"3/20\"", screen);
            Assert.Contains("m_MemberName  \"Ivy\"", screen);
            Assert.Contains("m_GuildRankTitle  \"Reserve leader\"", screen);
            Assert.Contains("m_GuildRankTitle  \"Leader\"", screen);
            Assert.Contains("GuildMessageWnd/m_DragList/11/m_LabelMsg  \"Welcome, all!\"", screen);
            Assert.Contains("<- C2M_SendGuildMsg {\"pMsg\":\"I am in.\"}", screen);
            // The posted message appears in the list after the existing message.
            Assert.Contains("GuildMessageWnd/m_DragList/12/m_LabelMsg  \"I am in.\"", screen);
            Assert.Contains("<- C2M_GuildTechResearch {\"nItemCount\":2,\"uTechID\":1601}", screen);
            // After the research reply, the same tech entry that was tapped shows level 1.
            Assert.Contains("m_DragPanelGrid/2147485248/m_Level  \"1\"", screen);
        }
    }
}
