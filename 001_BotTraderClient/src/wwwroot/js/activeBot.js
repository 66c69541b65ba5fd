// Active bots, mobile list: the "Actions" header opens and closes its bot's action panel.
document.addEventListener('click', function (event) {
    var header = event.target.closest('.activebots-page__mobileNameOpen');
    if (!header) {
        return;
    }
    var panel = header.parentNode.querySelector('.activebots-page__action');
    panel.style.display = panel.style.display === 'none' ? '' : 'none';
});
