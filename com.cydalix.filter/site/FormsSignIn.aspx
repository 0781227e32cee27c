<%@ Page Language="C#" MasterPageFile="~/Site.master" %>
<asp:Content ID="SignInContent" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div class="Info">Type your user name and password.</div>
    <table>
        <tr>
            <td><span class="Label">User name</span></td>
            <td><asp:TextBox runat="server" ID="UsernameTextBox" /></td>
            <td>&nbsp;</td>
        </tr>
        <tr>
            <td><span class="Label">Password</span></td>
            <td><asp:TextBox runat="server" ID="PasswordTextBox" TextMode="Password" /></td>
            <td>&nbsp;</td>
        </tr>
        <tr>
            <td>&nbsp;</td>
            <td><asp:Button runat="server" ID="SubmitButton" Text="Sign In" /></td>
            <td>&nbsp;</td>
        </tr>
    </table>
</asp:Content>
