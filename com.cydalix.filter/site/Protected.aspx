<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<body>
    <p>Protected content</p>
</body>
</html>
