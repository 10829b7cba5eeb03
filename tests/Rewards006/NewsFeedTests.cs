/*
 * Each UI test starts a fresh GameServer, runs a client script through PlayerRun and reads the
 * screen dumps it prints. Assertions find feed elements by their path under the feed panel, so the
 * Feed prefix must match the panel's hierarchy. The last test skips the client and calls the feed
 * endpoints with the MailTests login and call helpers, checking what the server itself stores and
 * serves.
 */
using System;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// L10 the news feed: the posts the server has for a player show beside the front end (Panel_Feed); a post's comments
    /// button opens its comments. Below level 5 the comment button says so and stays disabled (reader@example.com, level
    /// 3); from level 5 (reporter@example.com, level 6) a comment typed and submitted is kept and shown under the post.
    /// The server refuses a comment below the level, and a post for other players is not served to the seeded player.
    /// </summary>
    public class NewsFeedTests
    {
        const string Feed = "@UGUI(Clone)/Canvas/Panel_Feed(Clone)/Panel/";

        /// <summary>
        /// Swaps the default account's e-mail and password inside PlayerRun.LogIn, so it only works
        /// while that script spells both out literally; otherwise the run logs in as the default
        /// player.
        /// </summary>
        static string LogInAs(string email, string password) => PlayerRun.LogIn.Replace("player@example.com", email).Replace("password1", password);

        [Fact]
        public async Task BelowTheLevelACommentIsRefused()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Two screens are taken: one once the post's title appears, one after the comments
            // open and the existing comment has loaded.
            string output = PlayerRun.Run(server, LogInAs("reader@example.com", "password31") + PlayerRun.ToTheFrontEnd
                + "until \"Summer Festival\" 60s\nscreen\nclick PostCell(Clone)/BtnComments\nuntil CommentBottomBar/BtnComment 60s\nuntil \"Can't wait!\" 60s\nscreen\nquit\n");

            // The posts list is the first screen after the title was seen, not the last screen,
            // which already shows the comments.
            string posts = GetScreen(output, "until: saw \"Summer Festival\"");
            Assert.Contains("text \"Summer Festival\"  " + Feed + "EnhancedScrollView/Container/PostCell(Clone)/TxtTitle", posts);
            Assert.Contains("text \"Knitted tops are in the build machine now.\"  " + Feed + "EnhancedScrollView/Container/PostCell(Clone)/TxtBody", posts);
            // The comments button's label is the comment count, here the one seeded comment.
            Assert.Contains("button \"1\"  " + Feed + "EnhancedScrollView/Container/PostCell(Clone)/BtnComments", posts);
            string comments = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Friend\"  " + Feed + "EnhancedScrollView/Container/CommentCell(Clone)/TxtTitle", comments);
            Assert.Contains("text \"Can't wait!\"  " + Feed + "EnhancedScrollView/Container/CommentCell(Clone)/TxtBody", comments);
            // The disabled marker shows the level rule is enforced in the client as well as by the
            // server.
            Assert.Contains("button \"Reach level 5 to comment\" (disabled)  " + Feed + "CommentBottomBar/BtnComment", comments);
        }

        [Fact]
        public async Task FromTheLevelACommentIsKeptAndShown()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, LogInAs("reporter@example.com", "password32") + PlayerRun.ToTheFrontEnd
                + "until \"Summer Festival\" 60s\nclick PostCell(Clone)/BtnComments\nuntil \"Add a comment\" 60s\nclick CommentBottomBar/BtnComment\n"
                + "until Comment/Body/TxtInput\ntype Comment/Body/TxtInput See you there!\nuntil Footer/BtnSubmit\nclick Footer/BtnSubmit\n"
                + "until \"Your comment was added.\" 60s\nuntil Reporter 60s\nscreen\nquit\n");

            string comments = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Your comment was added.\"  " + Feed + "Info/Content/TxtMessage", comments);
            Assert.Contains("text \"Reporter\"  " + Feed + "EnhancedScrollView/Container/CommentCell(Clone)/TxtTitle", comments);
            Assert.Contains("text \"See you there!\"  " + Feed + "EnhancedScrollView/Container/CommentCell(Clone)/TxtBody", comments);
            // The count went from 1 to 2, so the submitted comment was stored alongside the seeded
            // one.
            Assert.Contains("button \"2\"  " + Feed + "EnhancedScrollView/Container/CommentCell(Clone)/BtnComments", comments);
        }

        [Fact]
        public async Task TheServerRefusesACommentBelowTheLevel_AndServesPostsOnlyToTheirPlayers()
        {
            await using GameServer server = await GameServer.StartAsync();
            string reader = await Chat006.MailTests.Login(server, "reader@example.com", "password31");
            (HttpStatusCode status, _) = await Chat006.MailTests.Call(server, "news/1/feed/1/comment", new JsonObject { ["post_id"] = "post_1", ["text"] = "Hi" }, reader);
            // Forbidden below the level; the next call shows nothing was stored.
            Assert.Equal(HttpStatusCode.Forbidden, status);
            (status, JsonObject posts) = await Chat006.MailTests.Call(server, "news/1/feed/1/posts", null, reader);
            Assert.Equal(HttpStatusCode.OK, status);
            // Still the single seeded comment, so the refused "Hi" was not kept.
            Assert.Single(posts["posts"][0]["comments"].AsArray());

            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (status, posts) = await Chat006.MailTests.Call(server, "news/1/feed/1/posts", null, player);
            Assert.Equal(HttpStatusCode.OK, status);
            // The default player gets an OK answer with an empty list rather than an error.
            Assert.Empty(posts["posts"].AsArray());
        }

        /// <summary>
        /// Returns the first screen dump after a marker line, up to the end of its "game states:"
        /// line. Only the marker's presence is asserted; each dump is assumed to end with that
        /// line.
        /// </summary>
        static string GetScreen(string output, string line)
        {
            int at = output.IndexOf(line, StringComparison.Ordinal);
            Assert.True(at >= 0, "the output lacks: " + line);
            int screen = output.IndexOf("=== screen", at, StringComparison.Ordinal);
            int end = output.IndexOf("game states:", screen, StringComparison.Ordinal);
            // Extends the end to the line's newline so the whole states line, such as "... >
            // State_DailyTask", is included.
            end = output.IndexOf('\n', end);
            return output.Substring(screen, end - screen);
        }
    }
}
