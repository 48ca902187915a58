<%@ Page Language="C#" %>
<%@ Register Assembly="TorneFen.CarUtils" Namespace="TorneFen.CarUtils.Controls" TagPrefix="car" %>
<html>
<body>
    <car:Pager ID="pager" runat="server" RecordCount="295" PageSize="10" />
</body>
</html>
